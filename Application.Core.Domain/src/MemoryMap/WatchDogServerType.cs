namespace Application.Core.Domain.MemoryMap
{
    /// <summary>
    /// Element of TransmitterWatchdogOptionsParam per watched link; the values match WatchdogType
    /// (cellular signal = GSM, server = GPRS, mobile data = Ethernet, Wi-Fi signal = Wi-Fi).
    /// </summary>
    public enum WatchDogServerType
    {
        CellularNetworkSignal = 0,
        Server = 1,
        MobileData = 2,
        WifiSignal = 3,
    }
} // namespace Application.Core.Domain.MemoryMap
