using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.ViewModels;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class TransmitterSmsNotificationModel : MvxNotifyPropertyChanged, IListItem
    {
        /// <summary>
        /// Pairs a monitoring event with the custom SMS message sent for it.
        /// </summary>
        public class SelectedEventModel
        {
            public MonitoringEventBase Event { get; set; }
            public Models.SmsCustomMessageModel Message { get; set; }
        }

        private string _phoneNumber;
        private IList<SelectedEventModel> _selectedEvents;

        /// <summary>
        /// Changing SelectedEvents in place does not refresh this text. Only assigning a new list
        /// through the setter raises it.
        /// </summary>
        public string EventsGroupsText => $"{Resource.SelectedEvents} ({SelectedEvents.Count})";
        public string IconResourceName => "MessageAlertOutline";
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }
        public IList<SelectedEventModel> SelectedEvents
        {
            get => _selectedEvents;
            set
            {
                SetProperty(ref _selectedEvents, value);
                RaisePropertyChanged(() => EventsGroupsText);
            }
        }

        public string ToSearchString()
        {
            return PhoneNumber + ": " + EventsGroupsText;
        }

        public TransmitterSmsNotificationModel()
        {
            // Starts with an empty list so EventsGroupsText can read Count on a fresh instance.
            SelectedEvents = new List<SelectedEventModel>();
        }
    }
}
