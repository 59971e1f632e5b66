using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Jallanor.Domain.Scenes;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace VALNOTEC.Config.Two.Core.ObservableDevice
{
    /// <summary>
    /// Rules and scenes start as observable collections so bound lists refresh. Assigning a plain
    /// collection through the setters loses that.
    /// </summary>
    public class SmartHomeConfigurationObservable : ISmartHomeConfiguration
    {
        public ICollection<IJallanorRule> Rules { get; set; }
        public ICollection<IJallanorScene> Scenes { get; set; }
        public string Version { get; set; }

        public SmartHomeConfigurationObservable()
        {
            Rules = new ObservableCollection<IJallanorRule>();
            Scenes = new ObservableCollection<IJallanorScene>();
        }
    }
}
