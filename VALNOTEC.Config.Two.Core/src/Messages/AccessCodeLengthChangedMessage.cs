using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Both lengths start at 0 and must be set by the sender.
    /// </summary>
    public class AccessCodeLengthChangedMessage : MvxMessage
    {
        public int OldLength { get; set; }
        public int NewLength { get; set; }

        public AccessCodeLengthChangedMessage(object sender) : base(sender)
        {
        }
    }
}
