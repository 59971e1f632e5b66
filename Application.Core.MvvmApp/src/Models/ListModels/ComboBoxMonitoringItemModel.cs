using System.Collections.Generic;
using Application.Core.Models.MonitoringEvent;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A drop-down row choosing the SMS text of a monitoring event.
    /// </summary>
    public class ComboBoxMonitoringItemModel : ComboBoxListItemModel
    {
        public MonitoringEventModelBase MonitoringEvent { get; set; }

        /// <summary>
        /// Empties the list and the selection without running the change actions.
        /// </summary>
        public void ClearComboBoxItems()
        {
            SetSelectedItem(null);
            ComboBoxItems = new List<object>();
        }
    }
}
