using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Utils;
using Newtonsoft.Json;

namespace Application.Core.Jallanor.Domain.Events.Types
{
    public class TimeEvent : JallanorEvent, IJallanorTimeEvent
    {
        public override JallanorEventSource Source
        {
            get
            {
                return JallanorEventSource.TIME;
            }
        }

        public ICollection<JallanorDayOfWeek> DaysOfWeek { get; set; }
        public DateTime Time { get; set; }

        /// <summary>
        /// Kept out of JSON, so Detail does not survive a serialize round trip.
        /// </summary>
        [JsonIgnore]
        public override string Detail { get; set; }

        /// <summary>
        /// An unset name reads as "MINUTE_TICK", so hashing in CreateMultiData never sees a null
        /// Name for a time event.
        /// </summary>
        public override string Name
        {
            get { return base.Name ?? "MINUTE_TICK"; }
            set { base.Name = value; }
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as TimeEvent);
        }

        /// <summary>
        /// Besides Name and Detail, equality needs the same Time, and DifferenceWith must yield
        /// nothing for the days.
        /// </summary>
        public bool Equals(TimeEvent other)
        {
            if (other == null)
                return false;

            return string.Equals(other.Name, Name) &&
                   string.Equals(other.Detail, Detail) &&
                   other.Time.Equals(Time) &&
                   !other.DaysOfWeek.DifferenceWith(DaysOfWeek).Any();
        }

        /// <summary>
        /// DaysOfWeek is copied into a new list, so it must not be null, and later edits to it do
        /// not reach the original.
        /// </summary>
        public override object Clone()
        {
            var ev = this;

            return new TimeEvent
            {
                DaysOfWeek = new List<JallanorDayOfWeek>(ev.DaysOfWeek),
                Name = ev.Name,
                Detail = ev.Detail.StringClone(),
                Time = ev.Time,
            };
        }
    }
}
