using Application.Core.Models;
using Application.Core.Utils;

namespace Application.Core.Domain.Connection
{
    /// <summary>
    /// A saved connection through an OSM server: the analyzer to use and the server's address and
    /// port.
    /// </summary>
    public class OsmConnection : ConnectionBase
    {
        public string AnalyzerName { get; set; }

        public string IP { get; set; }

        public string Port { get; set; }

        public OsmConnection()
        {
            Type = ConnectionType.OsmServer;
            Group = new ModelGroup
            {
                GroupId = (long)Type,
                GroupTitle = Type.EnumDescriptionToString()
            };
        }

        public override object Clone()
        {
            return new OsmConnection
            {
                Id = Id,
                Name = Name.StringClone(),
                IsSelected = IsSelected,
                AnalyzerName = AnalyzerName.StringClone(),
                IP = IP.StringClone(),
                Port = Port.StringClone()
            };
        }
    }
} // namespace Application.Core.Domain.Connection
