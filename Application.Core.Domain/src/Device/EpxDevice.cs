/*
 * Abstract base for the EPX platform transmitters (EPX400 variants and the LX models built on
 * it); adds nothing to TransmitterDevice.
 */
namespace Application.Core.Domain.Device
{
    public abstract class EpxDevice : TransmitterDevice
    { }
}
