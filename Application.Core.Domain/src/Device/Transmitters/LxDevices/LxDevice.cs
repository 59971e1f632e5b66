/*
 * Abstract base for the older LX models; adds nothing to TransmitterDevice.
 */
namespace Application.Core.Domain.Device.Transmitters.LxDevices
{
    public abstract class LxDevice : TransmitterDevice
    { }
}
