using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages.SmartHome
{
    /// <summary>
    /// Carries no data; receivers react to its type and sender alone.
    /// </summary>
    public class AutomationCollectionChangedMessage : MvxMessage
    {
        public AutomationCollectionChangedMessage(object sender) : base(sender)
        {
        }
    }
}
