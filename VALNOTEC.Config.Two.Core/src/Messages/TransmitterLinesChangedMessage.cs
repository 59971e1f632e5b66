using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    public class TransmitterLinesChangedMessage : MvxMessage
    {
        public int OldId { get; set; }
        public int NewId { get; set; }
        public bool IsRoleChanged { get; set; }
        public WiredInputOutputTransmitterViewModel ViewModel { get; set; }

        public TransmitterLinesChangedMessage(object sender) : base(sender)
        {
            // -1 marks both ids as not yet set by the sender.
            OldId = NewId = -1;
            // This is null when the sender is not a WiredInputOutputTransmitterViewModel.
            ViewModel = sender as WiredInputOutputTransmitterViewModel;
        }
    }
}
