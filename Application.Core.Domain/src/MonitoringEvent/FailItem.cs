namespace Application.Core.Domain.MonitoringEvent
{
    /// <summary>
    /// Failing part named by the event number of a PX200NB failure event, counted up from 0.
    /// </summary>
    public enum FailItem
    {
        PhoneLine = 0,
        Power,
        Battery,
        VeryLowBattery
    }
} // namespace Application.Core.Domain.MonitoringEvent
