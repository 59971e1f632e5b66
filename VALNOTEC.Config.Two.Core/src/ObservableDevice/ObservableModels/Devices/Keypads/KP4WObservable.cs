using Application.Core.Domain.Inputs;
using Application.Core.Interfaces;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices.Keypads
{
    /// <summary>
    /// KP4W keypad view; the input is passed straight to WirelessKeypadObservable.
    /// </summary>
    public class KP4WObservable : WirelessKeypadObservable
    {
        public KP4WObservable(WirelessInput input)
            : base(input)
        {
        }
    }
}
