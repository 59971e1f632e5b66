/*
 * Runs a dialog where the channel checkboxes are ticked and reordered, and keeps two lists: a
 * committed list and a working copy that the dialog edits. After a new configuration message, the
 * committed list is the device's own monitoring channel collection. ViewAppearing rebuilds the
 * supported checkboxes, clones the committed list into the working copy and ticks the matching
 * boxes; when the device supports priorities, it also sorts the boxes by priority. Ticking a box
 * adds or removes a working channel, and each channel's priority follows its box's position in the
 * group. SaveCommand copies the working list back, publishes a change message and closes, while
 * search messages are answered from the same checkbox group.
 */
using Application.Core.DataContext;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Models.ListModels.Checkable;
using Application.Core.MvvmApp.Models.ListModels.LongListSelect;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.Polling;
using Application.Core.Jallanor;
using VALNOTEC.Config.Two.Core.Messages.ConfigurationMessages;
using RestSharp.Extensions;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class ConnectionChannelsBaseViewModel : BaseDialogViewModel, IContextUpdater
    {
        /// <summary>
        /// Working copy edited by the dialog; it stays null until a new configuration arrives or
        /// the view appears, and it holds at most one channel per type.
        /// </summary>
        protected ObservableCollection<IChannel> _selectedChannels;
        /// <summary>
        /// Committed channels; after Initialize this is the same collection instance as the
        /// device's MonitoringChannels, so SaveCommand updates the device's list in place.
        /// </summary>
        protected ObservableCollection<IChannel> _selectedChannelsObservable;

        protected readonly IDataContext _context;
        protected readonly IMemoryMapService _memoryMapService;

        /// <summary>
        /// Number of checkboxes InitializeGroups put into the group, used by RefreshPriorities to
        /// tell a complete list from a partial one.
        /// </summary>
        protected int _channelsCount;
        /// <summary>
        /// While true, the checkbox callbacks set up in AddActions do nothing.
        /// </summary>
        protected bool _noActions;
        private readonly CheckableListItemModel _isEthernet;
        private readonly CheckableListItemModel _isWifi;
        private readonly CheckableListItemModel _isGprsUmtsLte;
        private readonly CheckableListItemModel _isSms;
        private GroupListItemModel _channelsGroup;

        private bool _isInstallerMode;

        public GroupListItemModel ChannelsGroup
        {
            get => _channelsGroup;
            set => SetProperty(ref _channelsGroup, value);
        }

        public bool IsInstallerMode
        {
            get => _isInstallerMode;
            set => SetProperty(ref _isInstallerMode, value);
        }

        public DeviceProperties DeviceProperties { get; set; }

        protected IReadOnlyCollection<ChannelType> AllChannelTypes { get; set; }

        public ConnectionChannelsBaseViewModel(IDataContext context, IMemoryMapService memoryMapService)
        {
            _isEthernet = new TouchCheckableListItemModel {Text = Resource.Ethernet};
            _isWifi = new TouchCheckableListItemModel {Text = Resource.Wifi};
            _isGprsUmtsLte = new TouchCheckableListItemModel {Text = Resource.CellularNetwork};
            _isSms = new TouchCheckableListItemModel {Text = Resource.SmsMode};
            _channelsGroup = new GroupListItemModel {Text = Resource.ChannelsByPriority};
            _context = context;
            _memoryMapService = memoryMapService;

            _selectedChannelsObservable = new ObservableCollection<IChannel>();

            Title = Resource.ChannelsByPriority;
            // Every defined channel type, used to sync checkboxes and to find channels that are
            // not in use.
            AllChannelTypes = new ReadOnlyCollection<ChannelType>(((ChannelType[]) Enum.GetValues(typeof(ChannelType))).ToList());

            AddActions();
            InitializeGroups();

            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
        }

        public abstract void UpdateContext(IDevice device, bool validates = true);

        public async void SaveCommand()
        {
            // Clearing and refilling keeps the committed collection instance, so anything holding
            // it, such as the device's channel list, sees the saved set.
            _selectedChannelsObservable.Clear();
            foreach (var channel in _selectedChannels)
            {
                _selectedChannelsObservable.Add(channel);
            }

            _messenger.Publish(new ConnectionChannelsChangedMessage(this));

            await CloseCommand();
        }
        
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // Rebuilding the group resets the checkbox order to the default supported order before
            // the saved priorities are applied again.
            InitializeGroups();
            _selectedChannels = new ObservableCollection<IChannel>();
            foreach (var channel in _selectedChannelsObservable)
            {
                // Cloned so edits made in the dialog do not touch the committed channels until
                // SaveCommand; closing without saving discards them.
                if (channel.Priority > 0)
                    _selectedChannels.Add((IChannel)channel.Clone());
            }

            // Sync every checkbox with the working copy: present types are ticked without being
            // added twice, and absent types are unticked.
            foreach (var channelType in AllChannelTypes)
            {
                var contains = _selectedChannels.Count(e => e.Type == channelType) > 0;
                ChangeChannelState(channelType, contains);
            }

            if (_context.CurrentContext.Properties.Support.ChannelPriorities)
                SortChannels();
        }

        #region methods

        private void AddActions()
        {
            _isWifi.ChangeStateAction = () =>
            {
                if (!_noActions)
                    ChangeChannelState(ChannelType.Wifi, _isWifi.Checked);
            };

            _isEthernet.ChangeStateAction = () =>
            {
                if (!_noActions)
                    ChangeChannelState(ChannelType.Ethernet, _isEthernet.Checked);
            };

            _isSms.ChangeStateAction = () =>
            {
                if (!_noActions)
                    ChangeChannelState(ChannelType.Sms, _isSms.Checked);
            };

            _isGprsUmtsLte.ChangeStateAction = () =>
            {
                if (!_noActions)
                    ChangeChannelState(ChannelType.CellularNetwork, _isGprsUmtsLte.Checked);
            };
        }

        /// <summary>
        /// A priority of 0 means the priority is taken from the checkbox's position plus one; for
        /// example, with the group [Ethernet, Wifi, Cellular], adding Cellular with priority 0
        /// gives index 2 and priority 3. An item that is not in the group has index -1 and so gets
        /// priority 0.
        /// </summary>
        private void AddChannel(ChannelType type, byte priority = 0)
        {
            IChannel channel = null;
            int index;

            switch (type)
            {
                case ChannelType.Ethernet:
                    // Ethernet and Wifi are exclusive checkboxes: ticking one unticks the other.
                    _isEthernet.Checked = true;
                    _isWifi.Checked = false;
                    index = _channelsGroup.Items.ToList().IndexOf(_isEthernet);
                    channel = new EthernetChannel
                    {
                        Priority = priority > 0 ? priority : (byte)(index + 1)
                    };
                    break;
                case ChannelType.Wifi:
                    _isWifi.Checked = true;
                    _isEthernet.Checked = false;
                    index = _channelsGroup.Items.ToList().IndexOf(_isWifi);
                    channel = new WifiChannel
                    {
                        Priority = priority > 0 ? priority : (byte)(index + 1)
                    };
                    break;
                case ChannelType.CellularNetwork:
                    _isGprsUmtsLte.Checked = true;
                    index = _channelsGroup.Items.ToList().IndexOf(_isGprsUmtsLte);
                    channel = new CellularNetworkChannel
                    {
                        Priority = priority > 0 ? priority : (byte)(index + 1)
                    };
                    break;
                case ChannelType.Sms:
                    _isSms.Checked = true;
                    index = _channelsGroup.Items.ToList().IndexOf(_isSms);
                    channel = new SmsModeChannel
                    {
                        Priority = priority > 0 ? priority : (byte)(index + 1)
                    };
                    break;
            }
            // A type that is already selected keeps its existing channel and priority; the new
            // channel is dropped, which keeps one channel per type.
            if (_selectedChannels.Count(e => e.Type == type) == 0)
                _selectedChannels.Add(channel);
        }

        /// <summary>
        /// Changes the state.
        /// </summary>
        /// <param name="type">Type.</param>
        /// <param name="value">If set to <c>true</c> value.</param>
        private void ChangeChannelState(ChannelType type, bool value)
        {
            if (value)
            {
                AddChannel(type);
            }
            else
            {
                RemoveChannel(type);
            }
        }

        public void ClearUnusedChannelsFromMap(IDevice device)
        {
            // If the working copy was never built, every channel type counts as unused.
            var removedChannels = _selectedChannels == null ? AllChannelTypes : AllChannelTypes.Except(_selectedChannels.Select(e => e.Type));
            _messenger.Publish(new ClearChannelFromMapMessage(this, device, removedChannels));
        }

        protected abstract ByteParam GetChannelParam(Application.Core.Domain.MemoryMap.Config config, ChannelType type);

        private int GetPriority(ListItemModel listItemModel)
        {
            // An unticked or unknown item sorts by int.MaxValue, so SortChannels puts it after
            // every selected channel; OrderBy is stable, so such items keep their group order.
            int result = int.MaxValue;

            if (listItemModel.Equals(_isEthernet))
            {
                result = _selectedChannels.FirstOrDefault(e => e.Type == ChannelType.Ethernet)?.Priority ?? int.MaxValue;
            }
            else if (listItemModel.Equals(_isWifi))
            {
                result = _selectedChannels.FirstOrDefault(e => e.Type == ChannelType.Wifi)?.Priority ?? int.MaxValue;
            }
            else if (listItemModel.Equals(_isGprsUmtsLte))
            {
                result = _selectedChannels.FirstOrDefault(e => e.Type == ChannelType.CellularNetwork)?.Priority ?? int.MaxValue;
            }
            else if (listItemModel.Equals(_isSms))
            {
                result = _selectedChannels.FirstOrDefault(e => e.Type == ChannelType.Sms)?.Priority ?? int.MaxValue;
            }

            return result;
        }

        private void Initialize(NewConfigurationMessage message)
        {
            DeviceProperties = _context.CurrentContext.Properties;
            // Binds the committed list to the device's own collection rather than a copy.
            _selectedChannelsObservable = _context.ObservableDevice.MonitoringChannels;
            _selectedChannels = new ObservableCollection<IChannel>();
            // Suppresses the checkbox callbacks while AddChannel ticks boxes for the loaded
            // channels.
            _noActions = true;
            foreach (var channel in _context.ObservableDevice.MonitoringChannels)
            {
                // A channel stored with priority 0 is treated as unused and is not selected; the
                // others keep their stored priority.
                if (channel.Priority > 0)
                    AddChannel(channel.Type, channel.Priority);
            }

            var config = _context.CurrentContext.Config;

            _noActions = false;
        }

        private void InitializeGroups()
        {
            var deviceSupportedProperties = _context.CurrentContext.Properties.Support;
            // A fresh collection has no RefreshPriorities handler, so dragging does not renumber
            // until SortChannels attaches one.
            ChannelsGroup.Items = new ObservableCollection<ListItemModel>();
            _channelsCount = 0;

            if (deviceSupportedProperties.Ethernet)
            {
                _channelsCount++;
                ChannelsGroup.Items.Add(_isEthernet);
            }

            if (deviceSupportedProperties.Wifi)
            {
                _channelsCount++;
                ChannelsGroup.Items.Add(_isWifi);
            }

            if (deviceSupportedProperties.CellularNetwork)
            {
                _channelsCount++;
                ChannelsGroup.Items.Add(_isGprsUmtsLte);
            }

            // The SMS checkbox is offered only when the device supports SMS and the monitoring
            // protocol is Horus.
            if (deviceSupportedProperties.SmsMode && _context.ObservableDevice.ProtocolType == MonitoringStationProtocolType.ValnotecOsm)
            {
                _channelsCount++;
                ChannelsGroup.Items.Add(_isSms);
            }
        }

        private void RefreshPriorities(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Priorities are rewritten only while the list holds every checkbox; positions in a
            // partial list would be shifted.
            if (ChannelsGroup.Items.Count != _channelsCount)
                return;

            // Each selected channel's priority becomes its checkbox position plus one; for
            // example, the list [Wifi, Cellular, Ethernet] with Cellular and Ethernet selected
            // gives Cellular 2 and Ethernet 3. Unselected boxes still take positions, so the
            // priorities can have gaps.
            foreach (var channel in _selectedChannels)
            {
                int index;
                switch (channel.Type)
                {
                    case ChannelType.Ethernet:
                        index = _channelsGroup.Items.ToList().IndexOf(_isEthernet);
                        channel.Priority = (byte)(index + 1);
                        break;
                    case ChannelType.Wifi:
                        index = _channelsGroup.Items.ToList().IndexOf(_isWifi);
                        channel.Priority = (byte)(index + 1);
                        break;
                    case ChannelType.CellularNetwork:
                        index = _channelsGroup.Items.ToList().IndexOf(_isGprsUmtsLte);
                        channel.Priority = (byte)(index + 1);
                        break;
                    case ChannelType.Sms:
                        index = _channelsGroup.Items.ToList().IndexOf(_isSms);
                        channel.Priority = (byte)(index + 1);
                        break;
                }
            }
        }

        private void RemoveChannel(ChannelType type)
        {
            // SingleOrDefault relies on AddChannel keeping at most one channel per type.
            var channel = _selectedChannels.SingleOrDefault(e => e.Type == type);
            if (channel != null)
                _selectedChannels.Remove(channel);

            switch (type)
            {
                case ChannelType.Ethernet:
                    _isEthernet.Checked = false;
                    break;
                case ChannelType.Wifi:
                    _isWifi.Checked = false;
                    break;
                case ChannelType.CellularNetwork:
                    _isGprsUmtsLte.Checked = false;
                    break;
                case ChannelType.Sms:
                    _isSms.Checked = false;
                    break;
            }
        }

        private void Search(SearchMessage message)
        {
            var searchedElementsGroup = new SearchedElementsGroup
            {
                Header = Title
            };

            // SearchAssistant fills the new group from the channel checkboxes that match the
            // search text.
            SearchAssistant.AddGroup(this, _channelsGroup, searchedElementsGroup, message.SearchText);

            // Each subscriber adds its own group to the shared message, so results gather from
            // every page that answers.
            message.SearchElementsGroups.Add(searchedElementsGroup);
        }

        private void SortChannels()
        {
            // Orders the checkboxes by stored priority. For example, with Ethernet 1, Cellular 3
            // and Wifi unselected, the result is [Ethernet, Cellular, Wifi].
            var list = new ObservableCollection<ListItemModel>(ChannelsGroup.Items.OrderBy(GetPriority));
            // Attached before the list is assigned, so every later reorder of the checkboxes
            // renumbers the channel priorities.
            list.CollectionChanged += RefreshPriorities;
            ChannelsGroup.Items = list;
            // Renumbers once at once so stored priorities become positions; in the example above,
            // Cellular goes from 3 to 2.
            RefreshPriorities(this, null);
        }

        #endregion
    }
}
