namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Failing part of a CPX panel named by the event number of a failure event, counted up from 0.
    /// </summary>
    public enum FailureDeviceItems
    {
        POWER = 0,
        BATTERY,
        SIM_1,
        SIM_2
    }
} // namespace Application.Core.Domain.MonitoringEvent
