using System.Xml.Serialization;

namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// The name of one event number (or one extra-data value): a code that completes the resource
    /// key, or a resource key of its own. Delete removes the entry of that number from a shared
    /// detail list.
    /// </summary>
    public class EventDetail
    {
        [XmlAttribute("Number")]
        public int Number { get; set; }

        [XmlAttribute("Code")]
        public string Code { get; set; }

        [XmlAttribute("Code2")]
        public string Code2 { get; set; }

        [XmlAttribute("ResKey")]
        public string ResKey { get; set; }

        [XmlAttribute("Delete")]
        public bool Delete { get; set; }
    }
}
