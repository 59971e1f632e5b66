/*
 * Abstract base for WX models; adds nothing to TransmitterDevice.
 */
namespace Application.Core.Domain.Device.Transmitters.WxDevices
{
    public abstract class WxDevice : TransmitterDevice 
    { }
}
