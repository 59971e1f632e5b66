using System.Globalization;
using Application.Core.Jallanor.Domain.Events.Types.Zw;

namespace Application.Core.Jallanor.Domain.Events.Types
{
    /// <summary>
    /// An event of a Z-Wave device: Name is the kind of report (e.g. TEMPERATURE) and Detail the
    /// device's node number. The values a report must have to trigger the rule are held by the
    /// subclasses.
    /// </summary>
    public abstract class ZwEvent : JallanorEvent
    {
        public override JallanorEventSource Source
        {
            get
            {
                return JallanorEventSource.Smarthome;
            }
        }

        protected ZwEvent(string name, int node)
        {
            Name = name;
            Detail = node.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Same trigger of the same device: Source, Name and Detail match, whatever the values.
        /// This is how a rule's event finds the device trigger it was made from.
        /// </summary>
        public virtual bool Equals(ZwEvent other)
        {
            if (other == null)
                return false;

            return base.Equals((IJallanorEvent)other);
        }

        /// <summary>
        /// Equal as the same trigger with the same values.
        /// </summary>
        public override bool Equals(IJallanorEvent other)
        {
            var zwEvent = other as ZwEvent;

            return Equals(zwEvent) && HasSameValues(zwEvent);
        }

        /// <summary>
        /// Copies the values of another event of the same trigger into this one.
        /// </summary>
        public virtual void MatchTo(ZwEvent other)
        {
            if (this is IJallanorRangeEvent range && other is IJallanorRangeEvent otherRange)
            {
                range.LowerValue = otherRange.LowerValue;
                range.UpperValue = otherRange.UpperValue;
            }

            if (this is IJallanorEqualEvent equal && other is IJallanorEqualEvent otherEqual)
            {
                equal.Value = otherEqual.Value;
            }
        }

        protected virtual bool HasSameValues(ZwEvent other)
        {
            if (this is IJallanorRangeEvent range && other is IJallanorRangeEvent otherRange)
            {
                if (range.LowerValue != otherRange.LowerValue || range.UpperValue != otherRange.UpperValue)
                    return false;
            }

            if (this is IJallanorEqualEvent equal && other is IJallanorEqualEvent otherEqual)
            {
                if (equal.Value != otherEqual.Value)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// All members are values or strings, so a member-wise copy is a full copy.
        /// </summary>
        public override object Clone()
        {
            return MemberwiseClone();
        }
    }
}
