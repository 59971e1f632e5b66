using System.Collections.ObjectModel;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface ISmartHomeActionsHolder
    {
        /// <summary>
        /// The setter lets the whole collection be replaced, not only its items.
        /// </summary>
        ObservableCollection<SmartHomeActionObservable> Actions { get; set; }
    }
}
