using Newtonsoft.Json;

namespace Application.Core.Jallanor.Domain.Events.Types.Zw
{
    /// <summary>
    /// Dimmer level report. In switch mode it triggers on the on/off state (Value 0 is off, any
    /// other value on); otherwise on a level between LowerValue and UpperValue percent.
    /// </summary>
    public class MultiswitchEvent : ZwEvent, IJallanorRangeEvent
    {
        public bool SwitchMode { get; set; }
        public int Value { get; set; }
        public long LowerValue { get; set; }
        public long UpperValue { get; set; }

        /// <summary>
        /// The other trigger of the same dimmer merged into this one by MergeWith; the merged
        /// event triggers when either of them does. Only used to build the script.
        /// </summary>
        [JsonIgnore]
        public MultiswitchEvent MergedEvent { get; private set; }

        public MultiswitchEvent(int node) : base("MULTISWITCH", node)
        {
        }

        /// <summary>
        /// One event for both triggers of a dimmer, since the panel's event table holds a dimmer
        /// report only once. Neither event is changed.
        /// </summary>
        public MultiswitchEvent MergeWith(MultiswitchEvent other)
        {
            var merged = (MultiswitchEvent)Clone();
            merged.MergedEvent = (MultiswitchEvent)other.Clone();

            return merged;
        }

        /// <summary>
        /// The switch-mode trigger and the level trigger of one dimmer are different triggers.
        /// </summary>
        public override bool Equals(ZwEvent other)
        {
            return other is MultiswitchEvent multiswitch &&
                   multiswitch.SwitchMode == SwitchMode &&
                   base.Equals(other);
        }

        public override void MatchTo(ZwEvent other)
        {
            base.MatchTo(other);

            if (other is MultiswitchEvent multiswitch)
                Value = multiswitch.Value;
        }

        protected override bool HasSameValues(ZwEvent other)
        {
            return other is MultiswitchEvent multiswitch &&
                   multiswitch.Value == Value &&
                   base.HasSameValues(other);
        }
    }
}
