using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Carries no data; receivers react to its type and sender alone.
    /// </summary>
    public class ShowConnectionChannelsDialogMessage : MvxMessage
    {
        public ShowConnectionChannelsDialogMessage(object sender) : base(sender)
        {
        }
    }
}
