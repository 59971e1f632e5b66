/*
 * Abstract base for PX models; adds nothing to TransmitterDevice.
 */
namespace Application.Core.Domain.Device.Transmitters.PxDevices
{
    public abstract class PxDevice : TransmitterDevice
    { }
}
