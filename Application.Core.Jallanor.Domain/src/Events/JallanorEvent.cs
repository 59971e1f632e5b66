using System;
using Application.Core.Jallanor.Domain.Events.JsonConverters;
using Newtonsoft.Json;

namespace Application.Core.Jallanor.Domain.Events
{
    /// <summary>
    /// Base for all events, read and written polymorphically through SmartHomeEventConverter.
    /// </summary>
    [JsonConverter(typeof(SmartHomeEventConverter))]
    public abstract class JallanorEvent : IJallanorEvent
    {
        public abstract JallanorEventSource Source { get; }

        public virtual string Name { get; set; }
        public virtual string Detail { get; set; }

        /// <summary>
        /// Kept out of JSON, so it is lost in a serialize round trip.
        /// </summary>
        [JsonIgnore]
        public string Text { get; set; }

        public abstract object Clone();

        public override bool Equals(object obj)
        {
            return Equals(obj as IJallanorEvent);
        }

        /// <summary>
        /// Equality uses Source plus case-sensitive, ordinal Detail and Name; two nulls compare
        /// equal.
        /// </summary>
        public virtual bool Equals(IJallanorEvent other)
        {
            if (other == null)
                return false;

            return other.Source == Source &&
                   string.Equals(other.Detail, Detail) &&
                   string.Equals(other.Name, Name);
        }
    }
}
