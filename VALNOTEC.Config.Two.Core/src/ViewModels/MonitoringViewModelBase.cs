/*
 * Shared logic for the SMS and TCP/IP monitoring screens: it builds a tree of event groups from
 * the device's monitoring event groups and shows a security group with the encryption key choice.
 * Derived screens decide which channel flags an event is read from and written to. Derived classes
 * call Initialize on each new configuration with Initializing set, so the key combo box ignores
 * the selection they make in code. UpdateGroupsVisibility runs before navigation and on every
 * appearance to refresh event texts and hide empty groups. SynchronizeEvents pushes every checkbox
 * state back through SetEvent, and search messages collect both groups while the screen is shown.
 */
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.ViewModels;
using MvvmCross.Plugin.Messenger;
using NLog;

using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Derived classes supply Type, IsEventSelected and SetEvent; the IEventsSynchronizer members
    /// are SynchronizeOrder, IsShown and SynchronizeEvents.
    /// </summary>
    public abstract class MonitoringViewModelBase : BaseViewModel, IEventsSynchronizer
    {
        protected enum MonitoringType
        {
            TcpIp,
            Sms
        }

        /// <summary>
        /// Passed to the key dialog as HexMaxSize, the longest key it accepts.
        /// </summary>
        private readonly int _valnotecEncryptionKeyMaxLength = 63;
        /// <summary>
        /// A device key equal to this value is shown as Factory with an empty EncryptionKeyValue,
        /// and an empty EncryptionKeyValue is written back as this value.
        /// </summary>
        protected readonly string DefaultKey = "000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1";

        private GroupListItemModel _eventsGroup = new GroupListItemModel { Text = Resource.Events };
        private GroupListItemModel _securityGroup = new GroupListItemModel { Text = Resource.Security };
        /// <summary>
        /// Its change action compares the selected item's text with Resource.Custom, so only these
        /// two entries are expected.
        /// </summary>
        protected readonly ComboBoxListItemModel EncryptionKey = new ComboBoxListItemModel { Text = Resource.EncryptionKey, ComboBoxItems = new List<object> { Resource.Factory, Resource.Custom }, ExtraData = "ENCRYPTION" };

        private bool _isInstallerMode;
        private bool _isVisible;
        /// <summary>
        /// True while a derived Initialize selects the combo box item from device data, so the
        /// change action does not open the key dialog for that selection.
        /// </summary>
        protected bool Initializing;
        /// <summary>
        /// Empty means the factory key; otherwise it holds the custom key read from the device or
        /// entered in the dialog.
        /// </summary>
        protected string EncryptionKeyValue;

        protected readonly IDataContext _context;
        protected MonitoringHelper _monitoringHelper;


        protected abstract MonitoringType Type { get; }
        protected abstract System.Func<CpxMonitoringEventModel, bool> IsEventSelected { get; }
        protected abstract System.Action<SetMonitoringEventModel> SetEvent { get; }

        public GroupListItemModel EventsGroup { get => _eventsGroup; set => SetProperty(ref _eventsGroup, value); }
        public GroupListItemModel SecurityGroup { get => _securityGroup; set => SetProperty(ref _securityGroup, value); }

        /// <summary>
        /// Instalator
        /// </summary>
        public bool IsInstallerMode { get => _isInstallerMode; set => SetProperty(ref _isInstallerMode, value); }
        public bool IsVisible { get => _isVisible; set => SetProperty(ref _isVisible, value); }

        public int SynchronizeOrder { get; } = 0;
        /// <summary>
        /// Mirrors IsVisible, so a screen the device has no channel for is skipped by search and
        /// reports itself as not shown.
        /// </summary>
        public bool IsShown { get { return IsVisible; } }

        protected MonitoringViewModelBase(IDataContext context)
        {
            _context = context;
            _monitoringHelper = new MonitoringHelper(context.ObservableDevice);
            EncryptionKeyValue = string.Empty;

            InitializeGroups();
            AddActions();
            // Strong subscriptions keep this view model referenced by the messenger for as long as
            // the tokens are held.
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<LeftMenuItemsChangedMessage>(LeftMenuItemsChanged, MvxReference.Strong));
        }

        private void LeftMenuItemsChanged(LeftMenuItemsChangedMessage message)
        {
            // A change to the left menu reruns the appearing logic, so derived visibility and
            // event texts are refreshed too.
            ViewAppearing();
        }

        private void AddActions()
        {
            // Choosing Custom opens the key dialog; choosing Factory clears the custom key so
            // UpdateContext writes DefaultKey.
            EncryptionKey.ChangeStateAction = () =>
            {
                if (Initializing) return;
                if ($"{EncryptionKey.SelectedItem}" == Resource.Custom)
                {
                    AddEncryptionKey();
                }
                else
                {
                    EncryptionKeyValue = string.Empty;
                }
            };
        }

        private void InitializeGroups()
        {
            SecurityGroup.Items = new List<ListItemModel>
            {
                EncryptionKey
            };
        }

        public void EditConnectionChannelsCommand()
        {
            _messenger.Publish(new ShowConnectionChannelsDialogMessage(this));
        }


        protected void UpdateGroupsVisibility()
        {
            // Recomputes every checkbox label and visibility, then counts visible checkboxes plus
            // every subgroup regardless of its visibility; a top-level group stays shown only when
            // the count is above zero. Example: three hidden events and no subgroups give a count
            // of 0, so the group is hidden.
            foreach (var group in EventsGroup.Items.OfType<MonitoringGroupListItemModel>())
            {
                int count = 0;

                foreach (var control in group.GetAllCheckBoxes())
                {
                    var monitoringEvent = control.ExtraData as CpxMonitoringEventModel;
                    if (monitoringEvent != null)
                    {
                        var text = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var isVisible);
                        control.Text = text;
                        control.IsVisibleExpanded = isVisible;
                        control.IsVisible = isVisible;
                        // Runs the item's own change action after its text and visibility were
                        // replaced.
                        control.ChangeStateAction?.Invoke();

                        if (isVisible)
                            count++;
                    }
                }


                foreach (var subGroup in group.GetAllSubGroups())
                {
                    subGroup.ChangeStateAction?.Invoke();
                    count++;
                }

                group.IsVisibleExpanded = count > 0;
            }
        }

        public override async Task<bool> BeforeNavigate()
        {
            UpdateGroupsVisibility();
            // Always returns true, so refreshing the groups never blocks navigation.
            return await Task.FromResult(true);
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            UpdateGroupsVisibility();
        }

        /// <summary>
        /// A null result means the dialog was dismissed: an earlier custom key is kept, and if
        /// there was none the selection falls back to Factory. Example: choosing Custom for the
        /// first time and cancelling leaves EncryptionKeyValue empty, so SelectedItem returns to
        /// Factory.
        /// </summary>
        private async void AddEncryptionKey()
        {
            var param = new AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel
            {
                HexMaxSize = _valnotecEncryptionKeyMaxLength,
                IsHexCheckedVisible = false
            };

            var viewModel = Mvx.IoCProvider.IoCConstruct<AddEncryptionKeyDialogViewModel>();
            // The dialog title follows the derived screen's Type.
            viewModel.Title = Type == MonitoringType.Sms
                ? Resource.SmsEncryptionKey
                : Resource.TcpEncryptionKey;

            var newKey = await _navigationService.Navigate<AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel, string>(viewModel, param);
            EncryptionKeyValue = newKey ?? EncryptionKeyValue;

            if (newKey == null && string.IsNullOrEmpty(EncryptionKeyValue))
            {
                EncryptionKey.SelectedItem = Resource.Factory;
            }
        }

        private void Search(SearchMessage message)
        {
            // Hidden screens add nothing, so results list only screens for channels the device
            // uses.
            if (!IsShown) return;

            var searchedElements = new SearchedElementsGroup { Header = Title };

            // Matches from both groups go into one result group headed by the screen title,
            // security first.
            SearchAssistant.AddGroup(this, SecurityGroup, searchedElements, message.SearchText);
            SearchAssistant.AddGroup(this, EventsGroup, searchedElements, message.SearchText);

            message.SearchElementsGroups.Add(searchedElements);
        }

        /// <summary>
        /// Rebuilds the event tree from scratch on each new configuration. The security group is
        /// hidden only for the business partner installer authorization.
        /// </summary>
        protected virtual void Initialize(NewConfigurationMessage message)
        {
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            SecurityGroup.IsVisible = !IsInstallerMode;
            EventsGroup.Items.Clear();

            foreach (var eventMonitoringGroup in _context.ObservableDevice.MonitoringEventGroups)
            {
                var mainGroup = new MonitoringGroupListItemModel
                {
                    Id = (int)eventMonitoringGroup.Id,
                    Text = eventMonitoringGroup.Name,
                    Info = eventMonitoringGroup.Description
                };

                AddSubGroupsAndEvents(mainGroup, eventMonitoringGroup);
                // Top-level groups that ended up with no events or subgroups are left out.
                if (mainGroup.Items.Count > 0)
                {
                    // Sub-item actions are created only after the whole subtree exists, then each
                    // subgroup's toggle text is refreshed to match the checked states loaded from
                    // the device.
                    mainGroup.CreateSubItemsActions();

                    foreach (var subGroup in mainGroup.GetAllSubGroups())
                        subGroup.UpdateToggleText();

                    EventsGroup.Items.Add(mainGroup);
                }
            }
        }


        /// <summary>
        /// Recurses into subgroups first, then adds the group's own events; a subgroup is added
        /// only if it got at least one item, so branches without monitoring events disappear.
        /// </summary>
        private void AddSubGroupsAndEvents(ListItemModel mainGroup, MonitoringEventGroupModel monitoringEventGroup)
        {
            foreach (var subGroup in monitoringEventGroup.SubGroups)
            {
                var eventGroup = new MonitoringGroupListItemModel
                {
                    Id = (int)subGroup.Id,
                    Text = subGroup.Name,
                    Parent = mainGroup
                };

                AddSubGroupsAndEvents(eventGroup, subGroup);
                // A checked child marks its parent checked without running the parent's change
                // actions; the subgroup is checked once its own events are in.
                if (eventGroup.CheckedObservable && eventGroup.Parent is MonitoringGroupListItemModel monitoringGroup)
                    monitoringGroup.SetCheckedWithNoActions(eventGroup.CheckedObservable);

                if (eventGroup.Items.Count > 0)
                {
                    mainGroup.Items.Add(eventGroup);
                }
            }


            foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
            {
                // Only CPX events flagged as monitoring events become checkboxes, and their
                // initial checked state comes from the derived IsEventSelected.
                if (monitoringEvent is CpxMonitoringEventModel cpxMonitoringEvent && monitoringEvent.IsMonitoringEvent)
                {
                    var control = new CheckableListItemModel
                    {
                        Id = (int)monitoringEvent.DeviceEvent.Id,
                        Text = monitoringEvent.Name,
                        Parent = mainGroup,
                        ExtraData = monitoringEvent,
                        CheckedObservable = IsEventSelected(cpxMonitoringEvent)
                    };

                    if (control.CheckedObservable && control.Parent is MonitoringGroupListItemModel monitoringGroup)
                        monitoringGroup.SetCheckedWithNoActions(control.CheckedObservable);


                    // Same label and visibility rule as UpdateGroupsVisibility, applied when the
                    // item is first built.
                    var text = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var isVisible);
                    control.Text = text;
                    control.IsVisibleExpanded = isVisible;
                    mainGroup.Items.Add(control);
                }
            }
        }


        /// <summary>
        /// Writes every checkbox back, checked or not, so unchecking an event clears its channel
        /// flags.
        /// </summary>
        public void SynchronizeEvents()
        {
            foreach (var group in EventsGroup.Items.OfType<MonitoringGroupListItemModel>())
            {
                foreach (var item in group.GetAllCheckBoxes())
                {
                    var isSelected = item.CheckedObservable;
                    var monitoringEvent = item.ExtraData as CpxMonitoringEventModel;
                    PrepareEvent(monitoringEvent, isSelected);
                }
            }
        }

        private void PrepareEvent(CpxMonitoringEventModel monitoringEvent, bool isSelected)
        {
            // Checkboxes whose ExtraData is not a CPX event are skipped.
            if (monitoringEvent == null)
                return;

            var evt = new SetMonitoringEventModel { MonitoringEventModel = monitoringEvent, IsSelected = isSelected };

            SetEvent(evt);
        }
    }
}
