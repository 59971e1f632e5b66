using System.Collections.Generic;
using System.Xml.Serialization;

namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// A named detail list that event types and extra data share through UseEventDetails.
    /// </summary>
    public class EventDetailsList
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlArray("EventDetails")]
        [XmlArrayItem(typeof(EventDetail), ElementName = "EventDetail")]
        public List<EventDetail> EventDetails { get; set; }

        public EventDetailsList()
        {
            EventDetails = new List<EventDetail>();
        }
    }
}
