namespace Application.Core.Domain.Snap.Packets
{
    /// <summary>
    /// List of radio devices a panel without SNAP-L keeps, as the wireless packets (WI, WR, WA,
    /// WX) name it.
    /// </summary>
    public enum SnapK_WirelessDeviceType
    {
        Detector = 0,
        Siren,
        SmartTag,
        RemoteDevice
    }
} // namespace Application.Core.Domain.Snap.Packets
