using Application.Core.Domain.Inputs;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices
{
    /// <summary>
    /// Pir30 wireless input view; everything is inherited from WirelessInputObservable.
    /// </summary>
    public class Pir30Observable : WirelessInputObservable
    {
        public Pir30Observable(WirelessInput input)
            : base(input)
        {
        }
    }
}
