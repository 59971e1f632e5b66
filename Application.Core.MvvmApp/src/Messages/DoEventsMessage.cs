using MvvmCross.Plugin.Messenger;

namespace Application.Core.MvvmApp.Messages
{
    /// <summary>
    /// Lets the view process pending window events before a long operation or a new dialog.
    /// </summary>
    public class DoEventsMessage : MvxMessage
    {
        public DoEventsMessage(object sender) : base(sender)
        {
        }
    }
}
