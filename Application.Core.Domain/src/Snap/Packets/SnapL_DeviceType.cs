namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// Group of devices a SNAP-L request is about. SmartDevices is the whole group of smart-home
    /// devices, SmartDevice one of them; EventBus is every device on the panel's event bus.
    /// </summary>
    public enum SnapL_DeviceType
    {
        EventBus = 0,
        Wireless,
        SmartTag,
        SmartDevices,
        SmartDevice
    }
} // namespace Application.Core.Domain.Snap.Packets
