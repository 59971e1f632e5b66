using Application.Core.Domain.Device;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.Messages
{
    /// <summary>
    /// Elements assigned to users changed in the given device; the zones and devices view writes
    /// its elements back to it, with validation when Validates is set.
    /// </summary>
    public class DevicesChangedMessage : MvxMessage
    {
        public IDevice Device { get; }

        public bool Validates { get; }

        public DevicesChangedMessage(object sender, IDevice device, bool validates) : base(sender)
        {
            Device = device;
            Validates = validates;
        }
    }
}
