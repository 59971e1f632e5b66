using Application.Core.Domain.Inputs;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// The mode of a wired input changed from FromMode to ToMode. Name is the name of the partner
    /// line created when the new mode needs one.
    /// </summary>
    public class InputModeChangedMessage : MvxMessage
    {
        public WiredInputViewModel InputElement { get; set; }

        public InputMode FromMode { get; set; }

        public InputMode ToMode { get; set; }

        public string Name { get; set; }

        public InputModeChangedMessage(object sender) : base(sender)
        {
        }
    }
}
