using System.Collections.Generic;
using System.Globalization;
using Application.Core.Resources;

namespace Application.Core.Jallanor.Domain.Actions.Types.ZWave
{
    /// <summary>
    /// Turns a dimmer on or off; when turned on, LevelPercent sets the brightness. Either value
    /// may be null, which leaves it unset.
    /// </summary>
    public class ZWaveActionMultiswitch : JallanorActionZWave
    {
        public override JallanorActionType Type
        {
            get
            {
                return JallanorActionType.ZWaveMultiswitch;
            }
        }

        public bool? TurnOn { get; set; }
        public int? LevelPercent { get; set; }

        /// <summary>
        /// The switch state followed by the level, e.g. "On 80%"; parts left unset are skipped.
        /// </summary>
        public override string GetActionText()
        {
            var parts = new List<string>();

            if (TurnOn.HasValue)
                parts.Add(TurnOn.Value ? Resource.On3 : Resource.Off2);

            if (LevelPercent.HasValue)
                parts.Add(LevelPercent.Value.ToString(CultureInfo.InvariantCulture) + Resource.UnitPercentSufix);

            return string.Join(" ", parts);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ZWaveActionMultiswitch);
        }

        public bool Equals(ZWaveActionMultiswitch other)
        {
            if (other == null)
                return false;

            return other.Node == Node &&
                   other.TurnOn == TurnOn &&
                   other.LevelPercent == LevelPercent;
        }

        public override int GetHashCode()
        {
            return Node;
        }

        public override object Clone()
        {
            return new ZWaveActionMultiswitch
            {
                Node = Node,
                TurnOn = TurnOn,
                LevelPercent = LevelPercent
            };
        }
    }
}
