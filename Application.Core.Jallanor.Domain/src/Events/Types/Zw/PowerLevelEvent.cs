namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Power consumption report in tenths of a watt.
    /// </summary>
    public class PowerLevelEvent : ZwEvent, IJallanorRangeEvent
    {
        public long LowerValue { get; set; }
        public long UpperValue { get; set; }

        public PowerLevelEvent(int node) : base("POWER_LEVEL", node)
        {
        }
    }
}
