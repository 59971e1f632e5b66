namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Failing group of peripherals named by the event number of a CPX failure event.
    /// </summary>
    public enum FailureCommonItems
    {
        WirelessDetectors = 0
    }
} // namespace Application.Core.Domain.MonitoringEvent
