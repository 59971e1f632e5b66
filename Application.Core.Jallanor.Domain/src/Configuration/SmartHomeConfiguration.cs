using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Jallanor.Domain.Scenes;

namespace Application.Core.Jallanor.Domain.Configuration
{
    /// <summary>
    /// The rules and scenes of a panel. Each sector written to the panel carries a JSON copy of a
    /// configuration that holds one rule, tagged with Version. Both lists start empty.
    /// </summary>
    public class SmartHomeConfiguration : ISmartHomeConfiguration
    {
        /// <summary>
        /// Version written with every rule sector.
        /// </summary>
        public static string CurrentVersion
        {
            get
            {
                return "1.0";
            }
        }

        /// <summary>
        /// Version of the debug sector; such sectors are skipped when the configuration is read.
        /// </summary>
        public static string DebugVersion
        {
            get
            {
                return "DEBUG";
            }
        }

        public string Version { get; set; }
        public ICollection<IJallanorRule> Rules { get; set; }
        public ICollection<IJallanorScene> Scenes { get; set; }

        public SmartHomeConfiguration()
        {
            Rules = new List<IJallanorRule>();
            Scenes = new List<IJallanorScene>();
        }
    }
}
