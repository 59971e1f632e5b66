using System;
using Application.Core.Domain.Monitor;
using MvvmCross.ViewModels;

namespace Application.Core.Services.OsmCommandClient
{
    /// <summary>
    /// One class of monitor events in the history filter, with whether it is shown.
    /// </summary>
    public class MonitorFilteringEventType : MvxNotifyPropertyChanged
    {
        private readonly Action _selectionChanged;
        private bool _isSelected;

        public MonitorFilteringEventType(MonitorEventClass eventClass, string name, Action selectionChanged)
        {
            EventClass = eventClass;
            Name = name;
            _selectionChanged = selectionChanged;
            _isSelected = true;
        }

        public MonitorEventClass EventClass { get; }

        public string Name { get; }

        /// <summary>
        /// Changing the selection calls back the owner, which filters its events again.
        /// </summary>
        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                if (SetProperty(ref _isSelected, value))
                {
                    _selectionChanged?.Invoke();
                }
            }
        }
    }
}
