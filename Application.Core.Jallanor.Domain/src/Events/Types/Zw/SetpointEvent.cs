namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Thermostat setpoint report in tenths of a degree.
    /// </summary>
    public class SetpointEvent : ZwEvent, IJallanorRangeEvent
    {
        public long LowerValue { get; set; }
        public long UpperValue { get; set; }

        public SetpointEvent(int node) : base("SETPOINT", node)
        {
        }
    }
}
