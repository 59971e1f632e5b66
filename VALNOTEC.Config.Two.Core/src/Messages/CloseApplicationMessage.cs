using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The application is closing.
    /// </summary>
    public class CloseApplicationMessage : MvxMessage
    {
        public CloseApplicationMessage(object sender) : base(sender)
        {
        }
    }
}
