namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Cause of a CPX SERVICE_BEGIN/SERVICE_END event, carried as its event number.
    /// </summary>
    public enum ServiceDeviceItems
    {
        SERVICE = 0,
        JAMMING
    }
} // namespace Application.Core.Domain.MonitoringEvent
