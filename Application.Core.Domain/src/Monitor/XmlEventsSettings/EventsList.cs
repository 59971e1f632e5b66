using System.Collections.Generic;
using System.Xml.Serialization;

namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// The event types of one event class in the events XML. A list may instead name another class
    /// whose types it reuses (UseEventClass). Resource keys of its events start with
    /// ResourcePrefix, or "MonitorEvent" + class + "_" when none is given.
    /// </summary>
    public class EventsList
    {
        [XmlAttribute("Class")]
        public MonitorEventClass Class { get; set; }

        [XmlAttribute("UseEventClass")]
        public string UseEventClass { get; set; }

        [XmlAttribute("Enabled")]
        public bool Enabled { get; set; }

        [XmlAttribute("ResourcePrefix")]
        public string ResourcePrefix { get; set; }

        [XmlAttribute("DetailPattern")]
        public string DetailPattern { get; set; }

        [XmlAttribute("UseEventTypeCode")]
        public bool UseEventTypeCode { get; set; }

        /// <summary>
        /// Name of the extra-data scheme used by the event types that name none themselves.
        /// </summary>
        [XmlAttribute("ExtraData")]
        public string ExtraData { get; set; }

        [XmlArray("EventTypes")]
        [XmlArrayItem(typeof(EventType), ElementName = "EventType")]
        public List<EventType> EventTypes { get; set; }

        public EventsList()
        {
            Enabled = true;
            EventTypes = new List<EventType>();
        }

        /// <summary>
        /// Copies the settings; the new list shares the event type objects of the source.
        /// </summary>
        public EventsList(EventsList source)
        {
            Class = source.Class;
            UseEventClass = source.UseEventClass;
            Enabled = source.Enabled;
            ResourcePrefix = source.ResourcePrefix;
            DetailPattern = source.DetailPattern;
            UseEventTypeCode = source.UseEventTypeCode;
            ExtraData = source.ExtraData;
            EventTypes = new List<EventType>(source.EventTypes);
        }
    }
}
