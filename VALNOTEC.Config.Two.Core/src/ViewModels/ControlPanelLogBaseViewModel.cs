/*
 * Event log of the live control-panel monitor. It starts from the events the monitor service has
 * already kept and then takes every further event that a derived class passes to ReceivedLogEvent.
 * The shown list holds the events flagged ShowOnLog that match the search text and the selected
 * event classes; changing either rebuilds it. Platform parts (saving to a file) live in the derived
 * class, which also subscribes to the received events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Services.OsmCommandClient;
using VALNOTEC.Config.Two.Core.Messages;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class ControlPanelLogBaseViewModel : BaseViewModel, IControlPanelLogViewModel
    {
        private readonly List<LogEvent> _logEvents;
        private ObservableCollection<LogEvent> _filteredLogEvents;
        private ObservableCollection<MonitorFilteringEventType> _filteringEventTypes;
        private string _filterText;
        private bool _isDeviceBasicInfo;
        private DeviceType _type;
        private string _serialNumber;

        protected readonly IMonitorService MonitorService;

        /// <summary>
        /// Shows an error text to the user; the view supplies it.
        /// </summary>
        public Action<string> ActionDisplayError { get; set; }

        /// <summary>
        /// Raised after the shown list has changed, so the view can keep its scroll position.
        /// </summary>
        public event Action CollectionChanged;

        public ObservableCollection<LogEvent> FilteredLogEvents
        {
            get => _filteredLogEvents;
            set => SetProperty(ref _filteredLogEvents, value);
        }

        public ObservableCollection<MonitorFilteringEventType> FilteringEventTypes
        {
            get => _filteringEventTypes;
            set => SetProperty(ref _filteringEventTypes, value);
        }

        /// <summary>
        /// Case-insensitive search in the event texts; blank text shows every event.
        /// </summary>
        public string FilterText
        {
            get => _filterText;
            set
            {
                SetProperty(ref _filterText, value);
                UpdateFilteredCollection();
            }
        }

        public bool IsDeviceBasicInfo
        {
            get => _isDeviceBasicInfo;
            set => SetProperty(ref _isDeviceBasicInfo, value);
        }

        public DeviceType Type
        {
            get => _type;
            set => SetProperty(ref _type, value);
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }

        /// <summary>
        /// {Type}_{SerialNumber}_ followed by a yyyy_MM_dd_HH_mm_ss timestamp once the monitored
        /// device is known, and only the timestamp before then.
        /// </summary>
        protected string DefaultSaveFileName => string.Format("{0}{1:yyyy_MM_dd_HH_mm_ss}", IsDeviceBasicInfo ? $"{Type}_{SerialNumber}_" : string.Empty, DateTime.Now);

        protected ControlPanelLogBaseViewModel(IMonitorService monitorService)
        {
            MonitorService = monitorService;

            FilteringEventTypes = new ObservableCollection<MonitorFilteringEventType>(
                MonitorService.GetMonitorFilteringEventTypes(() => UpdateFilteredCollection()));

            // Events received before this log existed are shown too.
            _logEvents = MonitorService.GetLogEvents(e => e.ShowOnLog).ToList();
            UpdateFilteredCollection();

            _subscriptionTokens.Add(_messenger.Subscribe<ReceivedDeviceBasicInfoMessage>(ReceivedDeviceBasicInfo, MvxReference.Strong));
        }

        public void ClearCommand()
        {
            _logEvents.Clear();
            UpdateFilteredCollection();
        }

        public void ClearFilterTextCommand()
        {
            FilterText = string.Empty;
        }

        /// <summary>
        /// Events not meant for the log are ignored; a shown event is appended to the list when it
        /// passes the current filter.
        /// </summary>
        protected virtual void ReceivedLogEvent(ReceivedSingleEventMessage message)
        {
            var logEvent = message.LogEvent;
            if (logEvent == null || !logEvent.ShowOnLog)
            {
                return;
            }

            _logEvents.Add(logEvent);

            if (FilterFunction(logEvent))
            {
                logEvent.IsGroupStarter = FilteredLogEvents.LastOrDefault()?.GroupDate != logEvent.GroupDate;
                FilteredLogEvents.Add(logEvent);
                CollectionChanged?.Invoke();
            }
        }

        private void ReceivedDeviceBasicInfo(ReceivedDeviceBasicInfoMessage message)
        {
            Type = message.Type;
            SerialNumber = message.SerialNumber;
            IsDeviceBasicInfo = true;
        }

        private bool FilterFunction(LogEvent e)
        {
            var found = true;
            if (!string.IsNullOrWhiteSpace(_filterText))
                found &= (e.Text ?? string.Empty).ToLower().Contains(_filterText.ToLower());

            // An event whose class has no entry in the list is kept.
            var eventType = FilteringEventTypes.FirstOrDefault(type => type.EventClass == e.EventClass);
            if (eventType != null)
            {
                found &= eventType.IsSelected;
            }

            return found;
        }

        /// <summary>
        /// Rebuilds the shown list; the first event of each day starts a group.
        /// </summary>
        private void UpdateFilteredCollection()
        {
            if (_logEvents == null || FilteringEventTypes == null)
            {
                return;
            }

            var filtered = _logEvents.Where(FilterFunction).ToList();
            var currentGroupDate = DateTime.MinValue;
            foreach (var item in filtered)
            {
                item.IsGroupStarter = currentGroupDate != item.GroupDate;
                currentGroupDate = item.GroupDate;
            }

            FilteredLogEvents = new ObservableCollection<LogEvent>(filtered);
            CollectionChanged?.Invoke();
        }
    }
}
