using System.Collections.Generic;
using System.Xml.Serialization;

namespace Application.Core.Domain.Monitor.XmlEventsSettings
{
    /// <summary>
    /// How the data of an event is turned into text: one item per ExtraData entry, put into
    /// Pattern by position ({0}, {1} ...) or, when Join is set, joined by it into {0}.
    /// </summary>
    public class ExtraDataScheme
    {
        [XmlAttribute("Name")]
        public string Name { get; set; }

        [XmlAttribute("Pattern")]
        public string Pattern { get; set; }

        [XmlAttribute("Join")]
        public string Join { get; set; }

        [XmlArray("ExtraDataList")]
        [XmlArrayItem(typeof(ExtraData), ElementName = "ExtraData")]
        public List<ExtraData> ExtraDataList { get; set; }

        public ExtraDataScheme()
        {
            ExtraDataList = new List<ExtraData>();
        }
    }
}
