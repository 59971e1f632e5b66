namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart device with an on/off state; any nonzero BasicState means on.
    /// </summary>
    public interface ISmartDeviceBasic
    {
        int BasicState { get; set; }
    }
}
