using Application.Core.Domain.Inputs;
using Application.Core.Interfaces;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.Keypads
{
    /// <summary>
    /// KP3W keypad view; the input is passed straight to WirelessKeypadObservable.
    /// </summary>
    public class KP3WObservable : WirelessKeypadObservable
    {
        public KP3WObservable(WirelessInput input)
            : base(input)
        {
        }
    }
}
