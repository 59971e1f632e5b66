namespace Application.Core.Domain.ConnectionChannel
{
    /// <summary>
    /// What a transmitter watchdog checks; selects the element of the transmitter watchdog options
    /// parameter. Numbered from 0.
    /// </summary>
    public enum WatchDogServerType
    {
        MobileData = 0,
        Server,
        CellularNetworkSignal,
        WifiSignal
    }
} // namespace Application.Core.Domain.ConnectionChannel
