namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// Explicit values 0–2, so an unset field reads as Service.
    /// </summary>
    public enum MonitorDeviceExtraState
    {
        Service = 0,
        Malfunction = 1,
        BatteryLow = 2,
    }
}
