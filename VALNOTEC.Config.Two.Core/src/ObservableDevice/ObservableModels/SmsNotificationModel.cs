using Application.Core.Domain.Device.Events;
using Application.Core.Domain.Sms;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Models;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels
{
    public class SmsNotificationModel : MvxNotifyPropertyChanged, ISmsNotification, IListItem
    {
        private string _phoneNumber;
        private DeviceEventsSelectionList _eventsState = new DeviceEventsSelectionList();

        /// <summary>
        /// Derived from EventsState.
        /// </summary>
        public string EventsGroupsText => $"{Resource.SelectedEvents} ({EventsState.SelectedEventsCount})";
        public string IconResourceName => "MessageAlertOutline";
        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }
        public DeviceEventsSelectionList EventsState
        {
            get => _eventsState;
            set
            {
                // EventsGroupsText depends on EventsState, so it is raised here too. Changes
                // inside the same list do not raise it.
                SetProperty(ref _eventsState, value);
                RaisePropertyChanged(() => EventsGroupsText);
            }
        }

        public string ToSearchString()
        {
            return PhoneNumber + ": " + EventsGroupsText;
        }
    }
}
