using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.DataContext;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.Plugin.Messenger;
using System.Collections.Generic;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Flat list of text editors, one per transmitter monitoring event, each holding the SIA DC-09
    /// description sent for that event. SynchronizeEvents copies the edited values back to the
    /// event models.
    /// </summary>
    public class DescriptionOfEventsViewModel : BaseViewModel, IEventsSynchronizer
    {
        private string _noChannelsInfo;
        private bool _isVisible;
        private bool _isInstallerMode;
        public override string Title => Resource.DescriptionsOfEvents;
        public string NoChannelsInfo
        {
            get => _noChannelsInfo;
            set => SetProperty(ref _noChannelsInfo, value);
        }
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool IsInstallerMode
        {
            get => _isInstallerMode;
            set => SetProperty(ref _isInstallerMode, value);
        }
        private GroupListItemModel _eventsGroup;
        public GroupListItemModel EventsGroup
        {
            get => _eventsGroup;
            set => SetProperty(ref _eventsGroup, value);
        }

        private readonly IDataContext _context;
        protected MonitoringHelper _monitoringHelper;
        public int SynchronizeOrder => 0;

        public DescriptionOfEventsViewModel(IDataContext context)
        {
            // grupa zdarzeń
            _eventsGroup = new GroupListItemModel
            {
                Text = Resource.Events
            };

            _context = context;

            _monitoringHelper = new MonitoringHelper(context.ObservableDevice);

            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<LeftMenuItemsChangedMessage>(LeftMenuItemsChanged));
        }

        public override async System.Threading.Tasks.Task<bool> BeforeNavigate()
        {
            UpdateGroupsVisibility();

            return true;
        }

        #region Search
        private void Search(SearchMessage message)
        {
            // A hidden page adds no group to the results, so search does not find its events.
            if (!IsVisible)
            {
                return;
            }

            SearchedElementsGroup searchedElements = new SearchedElementsGroup
            {
                Header = Title
            };

            SearchAssistant.AddGroup(this, _eventsGroup, searchedElements, message.SearchText);

            message.SearchElementsGroups.Add(searchedElements);
        }
        #endregion

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            UpdateGroupsVisibility();

            var deviceSupportedProperties = _context.CurrentContext.Properties.Support;
            var useTcpChannels = new List<ChannelType>();
            if (deviceSupportedProperties.Ethernet)
                useTcpChannels.Add(ChannelType.Ethernet);
            if (deviceSupportedProperties.Wifi)
                useTcpChannels.Add(ChannelType.Wifi);
            if (deviceSupportedProperties.CellularNetwork)
                useTcpChannels.Add(ChannelType.CellularNetwork);

            var useTcpChannelsNames = useTcpChannels.Select(c => c.EnumDescriptionToString());
            // The "{1}" placeholder gets the descriptions of the TCP-capable channel types this
            // device supports, joined by ", ". A device supporting Ethernet and cellular gets the
            // Ethernet and Transmitter descriptions. If none are supported, the placeholder
            // becomes empty.
            NoChannelsInfo = Resource.NoConnectionChannelsUsingTcpIp.Replace("{1}", string.Join(", ", useTcpChannelsNames));
            // The page is shown only for the SescomSiaDc09Tcp protocol with at least one Ethernet,
            // Wifi or Transmitter channel configured. Any other protocol hides it even when such
            // channels exist.
            IsVisible = _context.ObservableDevice.ProtocolType == MonitoringStationProtocolType.SiaIpDc09 && _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Ethernet || e.Type == ChannelType.CellularNetwork || e.Type == ChannelType.Wifi);
        }

        private void UpdateGroupsVisibility()
        {
            foreach (var eventGroupItem in EventsGroup.Items)
            {
                if (eventGroupItem.ExtraData is TransmitterMonitoringEventModel monitoringEventModel)
                {
                    var text = _monitoringHelper.GetMonitoringEventControlName(monitoringEventModel, false, out bool isVisible);
                    eventGroupItem.Text = text;
                    eventGroupItem.IsVisible = isVisible;
                }
            }
        }

        public void EditConnectionChannelsCommand()
        {
            _messenger.Publish(new ShowConnectionChannelsDialogMessage(this));
        }

        protected void Initialize(NewConfigurationMessage message)
        {
            IsInstallerMode = _context.CurrentContext.AuthorizationType == Application.Core.Domain.Connection.AuthorizationType.Installer;

            // Cleared first so a new configuration replaces the items rather than appending to
            // them.
            EventsGroup.Items.Clear();
            foreach (var parentEventGroup in _context.ObservableDevice.MonitoringEventGroups)
            {
                // add sub groups and event type controls
                AddSubGroupsAndEvents(parentEventGroup);
            }

            // update text values
            foreach (var eventsGroupItem in EventsGroup.Items)
            {
                if (eventsGroupItem is SiaDc09EventKeyListItemModel siaDc09EventKeyListItemModel && eventsGroupItem.ExtraData is TransmitterMonitoringEventModel transmitterEventModel)
                {
                    siaDc09EventKeyListItemModel.SetAnyValue(transmitterEventModel.SiaDc09DescriptionOnEvent);
                }
            }
        }

        private void LeftMenuItemsChanged(LeftMenuItemsChangedMessage message)
        {
            // Reruns the whole appearing logic so visibility, the channel info text and the item
            // names follow the changed menu.
            ViewAppearing();
        }

        private void AddSubGroupsAndEvents(MonitoringEventGroupModel monitoringEventGroup)
        {
            // Subgroups are walked depth first before the group's own events, so nested events
            // come before their parent's events in the single flat list.
            foreach (var subGroup in monitoringEventGroup.SubGroups)
            {
                // no new group is created here, subgroups are in the same group
                AddSubGroupsAndEvents(subGroup);
            }

            // add all transmitter events
            foreach (var eventModel in monitoringEventGroup.MonitoringEvents)
            {
                // Only transmitter events flagged as monitoring events get an editor. The
                // visibility from the helper is dropped here; UpdateGroupsVisibility applies it
                // when the view appears or before navigation.
                if (eventModel is TransmitterMonitoringEventModel transmitterEventModel && eventModel.IsMonitoringEvent)
                {
                    var eventKey = new SiaDc09EventKeyListItemModel(_messenger)
                    {
                        Id = (int)eventModel.DeviceEvent.Id,
                        ExtraData = eventModel,
                        Text = _monitoringHelper.GetMonitoringEventControlName(eventModel, false, out bool isEventVisible),
                    };

                    EventsGroup.Items.Add(eventKey);
                }
            }
        }

        public void SynchronizeEvents()
        {
            foreach (var eventsGroupItem in EventsGroup.Items)
            {
                if (eventsGroupItem is TextListItemModel textListItemModel && eventsGroupItem.ExtraData is TransmitterMonitoringEventModel transmitterEventModel)
                {
                    // Every text item is written back, hidden ones included, overwriting the
                    // model's description with the current edited value.
                    transmitterEventModel.SiaDc09DescriptionOnEvent = textListItemModel.ObservableValue;
                }
            }
        }
    }
}
