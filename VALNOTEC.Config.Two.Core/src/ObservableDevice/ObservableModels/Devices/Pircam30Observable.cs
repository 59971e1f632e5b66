using Application.Core.Domain.Inputs;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels.Devices
{
    /// <summary>
    /// Pircam30 wireless input view; everything is inherited from WirelessInputObservable.
    /// </summary>
    public class Pircam30Observable : WirelessInputObservable
    {
        public Pircam30Observable(WirelessInput input)
            : base(input)
        {
        }
    }
}
