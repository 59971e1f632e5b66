using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.Plugin.Messenger;
using System.Linq;
using System.Threading.Tasks;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Checkbox tree of transmitter events, grouped as in the device's monitoring event groups; a
    /// checked event skips its initial state report. SynchronizeEvents writes the checks back to
    /// IsSkipInitialState.
    /// </summary>
    public class MonitoringAdvancedViewModel : BaseViewModel, IEventsSynchronizer
    {
        private GroupListItemModel _eventsGroup;
        private bool _isInstallerMode;
        private bool _isVisible;
        public override string Title => Resource.InitialStates;
        public GroupListItemModel EventsGroup
        {
            get => _eventsGroup;
            set => SetProperty(ref _eventsGroup, value);
        }

        public bool IsInstallerMode
        {
            get => _isInstallerMode;
            set => SetProperty(ref _isInstallerMode, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        public bool IsShown => IsVisible;

        protected bool Initializing = false;
        protected string EncryptionKeyValue;
        public int SynchronizeOrder => 0;

        protected readonly IDataContext _context;
        protected MonitoringHelper _monitoringHelper;

        public MonitoringAdvancedViewModel(IDataContext context)
        {
            // grupa zdarzeń
            _eventsGroup = new GroupListItemModel
            {
                Text = Resource.SkipInitialStates
            };

            _context = context;

            _monitoringHelper = new MonitoringHelper(context.ObservableDevice);

            EncryptionKeyValue = string.Empty;

            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<LeftMenuItemsChangedMessage>(LeftMenuItemsChanged));
        }

        #region Search
        private void Search(SearchMessage message)
        {
            // A hidden page adds no result group, so search does not find its events.
            if(!IsShown)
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

        private void LeftMenuItemsChanged(LeftMenuItemsChangedMessage message)
        {
            ViewAppearing();
        }

        public override async Task<bool> BeforeNavigate()
        {
            UpdateGroupsVisibility();

            return true;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Unlike the descriptions page, this page is shown for any protocol as long as at
            // least one monitoring channel exists.
            IsVisible = _context.ObservableDevice.MonitoringChannels.Count > 0;
            UpdateGroupsVisibility();
        }

        public void EditConnectionChannelsCommand()
        {
            _messenger.Publish(new ShowConnectionChannelsDialogMessage(this));
        }

        protected void UpdateGroupsVisibility()
        {
            foreach (MonitoringGroupListItemModel eventGroup in EventsGroup.Items.OfType<MonitoringGroupListItemModel>())
            {
                int visibleCheckBoxes = 0;
                var checkBoxes = eventGroup.GetAllCheckBoxes();
                foreach (CheckableListItemModel checkBox in checkBoxes)
                {
                    if (checkBox.ExtraData is TransmitterMonitoringEventModel transmitterMonitoringEvent)
                    {
                        var text = _monitoringHelper.GetMonitoringEventControlName(transmitterMonitoringEvent, false, out bool isVisible);
                        checkBox.Text = text;
                        checkBox.IsVisibleExpanded = isVisible;
                        checkBox.IsVisible = isVisible;
                        checkBox.ChangeStateAction?.Invoke();
                        if (isVisible)
                            visibleCheckBoxes++;
                    }
                }
                var subgroups = eventGroup.GetAllSubGroups();
                foreach (var subgroup in subgroups)
                {
                    subgroup.ChangeStateAction?.Invoke();
                    // Each subgroup counts as visible whatever its contents, so a group with at
                    // least one subgroup stays expanded even if all its own checkboxes are hidden.
                    // A group with 0 visible checkboxes and 2 subgroups counts 2.
                    visibleCheckBoxes++;
                }
                eventGroup.IsVisibleExpanded = visibleCheckBoxes > 0;
            }
        }

        protected virtual void Initialize(NewConfigurationMessage message)
        {
            // Initializing is true only while the tree is being rebuilt.
            Initializing = true;
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            // Cleared first so a new configuration replaces the tree instead of adding to it.
            EventsGroup.Items.Clear();
            foreach (var parentEventGroup in _context.ObservableDevice.MonitoringEventGroups)
            {
                // new group
                MonitoringGroupListItemModel parentEventGroupItem = new MonitoringGroupListItemModel
                {
                    Id = (int)parentEventGroup.Id,
                    Text = parentEventGroup.Name,
                    Info = parentEventGroup.Description,
                };

                // add sub groups and event type controls
                AddSubGroupsAndEvents(parentEventGroupItem, parentEventGroup);

                // add group to general groups list - only if there are any groups and events for this hardware type
                if (parentEventGroupItem.Items.Count > 0)
                {
                    // Sub-item actions and toggle texts are set up only after the whole subtree is
                    // built, so they see every child. Empty groups are dropped and get neither.
                    parentEventGroupItem.CreateSubItemsActions();
                    foreach (var parentGroupItem in parentEventGroupItem.GetAllSubGroups())
                    {
                        parentGroupItem.UpdateToggleText();
                    }
                    EventsGroup.Items.Add(parentEventGroupItem);
                }
            }
            Initializing = false;
        }

        private void AddSubGroupsAndEvents(ListItemModel mainGroup, MonitoringEventGroupModel monitoringEventGroup)
        {
            // add all events sub groups
            foreach (var subGroup in monitoringEventGroup.SubGroups)
            {
                // new group
                MonitoringGroupListItemModel subGroupItem = new MonitoringGroupListItemModel
                {
                    Id = (int)subGroup.Id,
                    Text = subGroup.Name,
                    Parent = mainGroup
                };
                // add sub groups and event type controls
                AddSubGroupsAndEvents(subGroupItem, subGroup);
                // Same parent propagation as for events, applied to the subgroup item once its
                // events are in.
                if ((subGroupItem.CheckedObservable) && (subGroupItem.Parent is MonitoringGroupListItemModel parentMonitoringGroup))
                    parentMonitoringGroup.SetCheckedWithNoActions(subGroupItem.CheckedObservable);

                // add group to general groups list - only if there are any groups and events for this hardware type
                if (subGroupItem.Items.Count > 0)
                {
                    // A subgroup with no qualifying events or subgroups of its own is left out.
                    mainGroup.Items.Add(subGroupItem);
                }
            }

            // add all types of events
            foreach (var eventModel in monitoringEventGroup.MonitoringEvents)
            {
                // Only transmitter events flagged IsSkipInitialStateEvent get a checkbox,
                // initially checked from IsSkipInitialState.
                if (eventModel is TransmitterMonitoringEventModel transmitterEventModel && transmitterEventModel.IsSkipInitialStateEvent)
                {
                    CheckableListItemModel typeItem = new CheckableListItemModel
                    {
                        Id = (int)eventModel.DeviceEvent.Id,
                        Text = eventModel.Name,
                        Parent = mainGroup,
                        ExtraData = eventModel,
                        CheckedObservable = transmitterEventModel.IsSkipInitialState,
                    };
                    // A checked event marks its parent group checked through
                    // SetCheckedWithNoActions, so one checked child is enough to show the group as
                    // checked.
                    if ((typeItem.CheckedObservable) && (typeItem.Parent is MonitoringGroupListItemModel parentMonitoringGroup))
                        parentMonitoringGroup.SetCheckedWithNoActions(typeItem.CheckedObservable);

                    var text = _monitoringHelper.GetMonitoringEventControlName(eventModel, false, out bool isEventIsVisible);
                    typeItem.Text = text;
                    // Only IsVisibleExpanded is set here; IsVisible and the change callbacks are
                    // applied later by UpdateGroupsVisibility.
                    typeItem.IsVisibleExpanded = isEventIsVisible;
                    mainGroup.Items.Add(typeItem);
                }
            }
        }

        public void SynchronizeEvents()
        {
            foreach (MonitoringGroupListItemModel eventGroup in EventsGroup.Items.OfType<MonitoringGroupListItemModel>())
            {
                var checkBoxes = eventGroup.GetAllCheckBoxes();
                foreach (CheckableListItemModel checkBox in checkBoxes)
                {
                    bool isChecked = checkBox.CheckedObservable;
                    // A checkbox whose ExtraData is not a transmitter event yields null here, and
                    // PrepareEvent then leaves it alone.
                    TransmitterMonitoringEventModel transmitterMonitoringEvent = checkBox.ExtraData as TransmitterMonitoringEventModel;
                    PrepareEvent(transmitterMonitoringEvent, isChecked);
                }
            }
        }

        private void PrepareEvent(TransmitterMonitoringEventModel monitoringEvent, bool isSelected)
        {
            if (monitoringEvent == null)
            {
                return;
            }

            // Every checkbox is written back, hidden ones included.
            monitoringEvent.IsSkipInitialState = isSelected;
        }
    }
}
