using System.Globalization;
using Application.Core.Resources;

namespace Application.Core.Jallanor.Domain.Actions.Types.ZWave
{
    /// <summary>
    /// Sets a thermostat's target temperature, held in tenths of a degree (215 is 21.5 °C).
    /// </summary>
    public class ZWaveActionThermostat : JallanorActionZWave
    {
        public override JallanorActionType Type
        {
            get
            {
                return JallanorActionType.ZWaveThermostat;
            }
        }

        public int? Temperature { get; set; }

        /// <summary>
        /// The temperature in degrees with one decimal, e.g. "21.5°C"; empty when unset.
        /// </summary>
        public override string GetActionText()
        {
            if (!Temperature.HasValue)
                return string.Empty;

            return (Temperature.Value * 0.1).ToString("F1", CultureInfo.InvariantCulture) + Resource.UnitCelsiusSufix;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ZWaveActionThermostat);
        }

        public bool Equals(ZWaveActionThermostat other)
        {
            if (other == null)
                return false;

            return other.Node == Node &&
                   other.Temperature == Temperature;
        }

        public override int GetHashCode()
        {
            return Node;
        }

        public override object Clone()
        {
            return new ZWaveActionThermostat
            {
                Node = Node,
                Temperature = Temperature
            };
        }
    }
}
