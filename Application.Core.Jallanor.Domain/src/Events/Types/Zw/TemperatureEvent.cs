namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Measured temperature report in tenths of a degree.
    /// </summary>
    public class TemperatureEvent : ZwEvent, IJallanorRangeEvent
    {
        public long LowerValue { get; set; }
        public long UpperValue { get; set; }

        public TemperatureEvent(int node) : base("TEMPERATURE", node)
        {
        }
    }
}
