using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Carries no data; receivers react to its type and sender alone.
    /// </summary>
    public class StartViewInitializedMessage : MvxMessage
    {
        public StartViewInitializedMessage(object sender) : base(sender)
        {
        }
    }
}
