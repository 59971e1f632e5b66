using System.Collections.ObjectModel;
using Application.Core.Jallanor.Domain.Configuration;
using Application.Core.Jallanor.Domain.Scenes;

namespace Application.Core.DataContext
{
    /// <summary>
    /// Observable control panel: adds the smart-home scenes and configuration.
    /// </summary>
    public interface ICpxObservableDevice : IObservableDevice
    {
        ObservableCollection<IJallanorScene> SmartScenes { get; set; }
        ISmartHomeConfiguration SmartHomeConfiguration { get; set; }
    }
}
