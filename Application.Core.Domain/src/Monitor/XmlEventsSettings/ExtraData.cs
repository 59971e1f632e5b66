using System.Collections.Generic;
using System.Xml.Serialization;

namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// One item of an extra-data scheme: which part of the event data it reads (Type, and Offset
    /// for a byte of a byte array), and how the value is named - through a detail list, as a bit
    /// mask of details joined by Join when Flags is set, or through a names source.
    /// </summary>
    public class ExtraData
    {
        [XmlAttribute("Type")]
        public EventDataType Type { get; set; }

        [XmlAttribute("Offset")]
        public int Offset { get; set; }

        [XmlAttribute("Flags")]
        public int Flags { get; set; }

        [XmlAttribute("Join")]
        public string Join { get; set; }

        [XmlAttribute("NamesSource")]
        public string NamesSource { get; set; }

        [XmlAttribute("UseEventDetails")]
        public string UseEventDetails { get; set; }

        [XmlArray("EventDetails")]
        [XmlArrayItem(typeof(EventDetail), ElementName = "EventDetail")]
        public List<EventDetail> EventDetails { get; set; }

        public ExtraData()
        {
            EventDetails = new List<EventDetail>();
        }
    }
}
