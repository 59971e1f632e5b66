/*
 * Battery trigger of one Z-Wave node that fires on a percentage between the bounds.
 */
namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Battery level report in percent (0–100).
    /// </summary>
    public class BatteryLevelEvent : ZwEvent, IJallanorRangeEvent
    {
        public long LowerValue { get; set; }
        public long UpperValue { get; set; }

        /// <summary>
        /// The node number becomes Detail, written in invariant culture.
        /// </summary>
        public BatteryLevelEvent(int node) : base("BATTERY_LEVEL", node)
        {
        }
    }
}
