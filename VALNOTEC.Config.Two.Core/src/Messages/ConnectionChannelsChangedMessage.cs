using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The selection of connection channels changed. With UpdateContext the channels view writes
    /// the new selection back to the current device.
    /// </summary>
    public class ConnectionChannelsChangedMessage : MvxMessage
    {
        public bool UpdateContext { get; }

        public ConnectionChannelsChangedMessage(object sender, bool updateContext = true) : base(sender)
        {
            UpdateContext = updateContext;
        }
    }
}
