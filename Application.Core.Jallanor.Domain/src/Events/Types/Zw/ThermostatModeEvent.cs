namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Thermostat mode report; Value is a Mode.
    /// </summary>
    public class ThermostatModeEvent : ZwEvent, IJallanorEqualEvent
    {
        /// <summary>
        /// Z-Wave thermostat mode numbers.
        /// </summary>
        public enum Mode
        {
            Off = 0,
            Heat = 1,
            Cool = 2,
            Auto = 3,
            EnergySaveHeat = 11,
            FullPower = 15
        }

        public int Value { get; set; }

        public ThermostatModeEvent(int node) : base("THERMOSTAT_MODE", node)
        {
        }
    }
}
