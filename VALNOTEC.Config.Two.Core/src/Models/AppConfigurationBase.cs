using System.Collections.Generic;
using Application.Core.Domain.Connection;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Core.Models
{
    public class AppConfigurationBase
    {
        public ConnectionType ConnectionType { get; set; }
        public System.Guid ConnectionId { get; set; }

        public ICollection<OsmConnection> OsmConnections { get; set; }
        public string LanguageShortcut { get; set; }
        public ThemeColor Theme { get; set; }

        /// <summary>
        /// Starts with an empty OSM list so callers can add to it directly. PcProg is the default
        /// connection type.
        /// </summary>
        protected AppConfigurationBase()
        {
            OsmConnections = new List<OsmConnection>();
            
            ConnectionType = ConnectionType.SpProg;
        }
    }
}
