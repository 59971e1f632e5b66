/*
 * Models a Z-Wave on/off action: JSON picks this class by its ZWaveSwitch type, the text shows On
 * or Off from resources, and equality, hashing and cloning all cover node and state.
 */
using Application.Core.Resources;

namespace Application.Core.Jallanor.Domain.Actions.Types.ZWave
{
    /// <summary>
    /// Turns a wall plug (or any binary switch) on or off. A null TurnOn sets nothing.
    /// </summary>
    public class ZWaveActionSwitch : JallanorActionZWave
    {
        public override JallanorActionType Type
        {
            get
            {
                return JallanorActionType.ZWaveSwitch;
            }
        }

        public bool? TurnOn { get; set; }

        /// <summary>
        /// An unset TurnOn gives empty text rather than On or Off.
        /// </summary>
        public override string GetActionText()
        {
            if (!TurnOn.HasValue)
                return string.Empty;

            return TurnOn.Value ? Resource.On3 : Resource.Off2;
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as ZWaveActionSwitch);
        }

        /// <summary>
        /// Null or any other action type gives false, because the cast in Equals(object) yields
        /// null.
        /// </summary>
        public bool Equals(ZWaveActionSwitch other)
        {
            if (other == null)
                return false;

            return other.Node == Node &&
                   other.TurnOn == TurnOn;
        }

        /// <summary>
        /// Hashes only Node, which stays consistent with Equals because equal actions always share
        /// a node.
        /// </summary>
        public override int GetHashCode()
        {
            return Node;
        }

        public override object Clone()
        {
            return new ZWaveActionSwitch
            {
                Node = Node,
                TurnOn = TurnOn
            };
        }
    }
}
