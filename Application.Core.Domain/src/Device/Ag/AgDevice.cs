/*
 * Abstract base for AG family devices; adds nothing to TransmitterDevice.
 */
namespace Application.Core.Domain.Device.Ag
{
    public abstract class AgDevice : TransmitterDevice
    { }
}
