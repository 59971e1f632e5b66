namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Transmission path whose loss or return a PX200NB bearer event reports, counted up from 0.
    /// </summary>
    public enum Bearer
    {
        CELLULAR_NETWORK = 0,
        GPRS,
        SERVER,
        SMS
    }
} // namespace Application.Core.Domain.MonitoringEvent
