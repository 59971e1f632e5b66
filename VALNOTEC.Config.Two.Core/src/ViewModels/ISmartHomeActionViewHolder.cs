using System.Collections.ObjectModel;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public interface ISmartHomeActionViewHolder
    {
        /// <summary>
        /// Same Actions shape as ISmartHomeActionsHolder, so one property satisfies both.
        /// </summary>
        ObservableCollection<SmartHomeActionObservable> Actions { get; set; }
    }
}
