using System.Collections.Generic;
using System.Xml.Serialization;

namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// One event type of an events list. It covers the event numbers from Number up to the next
    /// type with the same Type; EventCount is how many numbers it spans. Device and DeviceExclude
    /// are comma-separated model names. NextFragmentIn is the type of the fragment that continues
    /// this event's text, or negative for a single-part event.
    /// </summary>
    public class EventType
    {
        [XmlAttribute("Type")]
        public byte Type { get; set; }

        [XmlAttribute("Number")]
        public byte Number { get; set; }

        [XmlAttribute("Code")]
        public string Code { get; set; }

        [XmlAttribute("Device")]
        public string Device { get; set; }

        [XmlAttribute("DeviceExclude")]
        public string DeviceExclude { get; set; }

        [XmlAttribute("EventCount")]
        public int EventCount { get; set; }

        [XmlAttribute("CapsCount")]
        public CapsSelect CapsCount { get; set; }

        [XmlAttribute("UseEventDetails")]
        public string UseEventDetails { get; set; }

        [XmlAttribute("DetailListOffset")]
        public int DetailListOffset { get; set; }

        [XmlAttribute("DetailTransform")]
        public string DetailTransform { get; set; }

        [XmlAttribute("StartingIndex")]
        public byte StartingIndex { get; set; }

        [XmlAttribute("NamesSource")]
        public string NamesSource { get; set; }

        [XmlAttribute("NextFragmentIn")]
        public int NextFragmentIn { get; set; }

        [XmlAttribute("ExtraData")]
        public string ExtraData { get; set; }

        [XmlAttribute("ExtraDataPattern")]
        public string ExtraDataPattern { get; set; }

        [XmlArray("EventDetails")]
        [XmlArrayItem(typeof(EventDetail), ElementName = "EventDetail")]
        public List<EventDetail> EventDetails { get; set; }

        /// <summary>
        /// Filled from the scheme named by ExtraData when the events are loaded.
        /// </summary>
        [XmlIgnore]
        public ExtraDataScheme ExtraDataScheme { get; set; }

        public EventType()
        {
            NextFragmentIn = -1;
            EventDetails = new List<EventDetail>();
            ExtraDataScheme = new ExtraDataScheme();
        }
    }
}
