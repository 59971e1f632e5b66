using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.Models;
using Application.Core.Domain.Connection;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class TransmitterMonitoringViewModelBase : BaseViewModel, IEventsSynchronizer
    {
        private readonly int _valnotecEncryptionKeyMaxLength;
        protected readonly string DefaultKey;


        private GroupListItemModel _eventsGroup;
        public GroupListItemModel EventsGroup
        {
            get => _eventsGroup;
            set => SetProperty(ref _eventsGroup, value);
        }

        private GroupListItemModel _securityGroup;
        public GroupListItemModel SecurityGroup
        {
            get => _securityGroup;
            set => SetProperty(ref _securityGroup, value);
        }


        protected readonly ComboBoxListItemModel EncryptionKey;

        private bool _isInstallerMode;
        public bool IsInstallerMode
        {
            get => _isInstallerMode;
            set => SetProperty(ref _isInstallerMode, value);
        }

        private bool _isReadOnly;
        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }


        private bool _isVisible;
        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }


        protected bool Initializing;
        protected string EncryptionKeyValue;
        protected readonly IDataContext _context;


        protected MonitoringHelper _monitoringHelper;

        protected enum MonitoringType
        {
            TcpIp,
            Sms
        }

        protected abstract MonitoringType Type { get; }
        protected abstract Func<TransmitterMonitoringEventModel, bool> IsEventSelected { get; }
        protected abstract Action<SetMonitoringEventModel> SetEvent { get; }

        protected TransmitterMonitoringViewModelBase(IDataContext context)
        {
            DefaultKey = "000102030405060708090A0B0C0D0E0F101112131415161718191A1B1C1D1E1";
            _valnotecEncryptionKeyMaxLength = 63;

            _eventsGroup = new GroupListItemModel { Text = Resource.Events };
            _securityGroup = new GroupListItemModel { Text = Resource.Security };

            EncryptionKey = new ComboBoxListItemModel
            {
                Text = Resource.EncryptionKey,
                ComboBoxItems = new List<object> { Resource.Factory, Resource.Custom },
                ExtraData = "ENCRYPTION"
            };

            _context = context;
            _monitoringHelper = new MonitoringHelper(context.ObservableDevice);

            EncryptionKeyValue = string.Empty;

            InitializeGroups();
            AddActions();

            // With strong references, the handlers stay subscribed for as long as the tokens are
            // held.
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<LeftMenuItemsChangedMessage>(LeftMenuItemsChanged, MvxReference.Strong));
        }

        /// <summary>
        /// A change to the left menu can change device capabilities, so visibility is recomputed
        /// through the same path as showing the view.
        /// </summary>
        private void LeftMenuItemsChanged(LeftMenuItemsChangedMessage message)
        {
            ViewAppearing();
        }

        private void AddActions()
        {
            EncryptionKey.ChangeStateAction = () =>
            {
                // Initialize sets SelectedItem while this flag is raised, so loading a
                // configuration is not treated as a user choice. It must not open the key dialog
                // or clear the key that was just read.
                if (Initializing)
                    return;

                // The interpolation turns the object SelectedItem into a string. A null selection
                // becomes empty and falls through to the Factory branch.
                if (string.Format($"{EncryptionKey.SelectedItem}") == Resource.Custom)
                {
                    AddEncryptionKey();
                }
                else
                {
                    // An empty value stands for the factory key. UpdateContext turns it back into
                    // DefaultKey when writing.
                    EncryptionKeyValue = string.Empty;
                }
            };
        }

        private void InitializeGroups()
        {
            SecurityGroup.Items = new List<ListItemModel>
            {
                EncryptionKey,
            };
        }

        public void EditConnectionChannelsCommand()
        {
            _messenger.Publish(new ShowConnectionChannelsDialogMessage(this));
        }

        protected void UpdateGroupsVisibility()
        {
            foreach (var group in EventsGroup.Items.OfType<MonitoringGroupListItemModel>())
            {
                var isVisible = 0;
                foreach (var checkBox in group.GetAllCheckBoxes())
                {
                    if(checkBox.ExtraData is TransmitterMonitoringEventModel monitoringEvent)
                    {
                        var name = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var canBeVisible);
                        var monitoringEventGroupType = monitoringEvent.MonitoringGroupType;

                        // MODULE and GPRS events are shown only on dual-SIM devices, whatever the
                        // helper reports.
                        if (monitoringEventGroupType == MonitoringGroupType.MODULE || monitoringEventGroupType == MonitoringGroupType.GPRS)
                            canBeVisible &= _context.ObservableDevice.IsDualSim;

                        checkBox.Text = name;
                        checkBox.IsVisibleExpanded = canBeVisible;
                        checkBox.IsVisible = canBeVisible;

                        // This runs after Text and visibility are set, so the item's action sees
                        // the new values.
                        checkBox.ChangeStateAction?.Invoke();
                        if (canBeVisible)
                            isVisible++;
                    }
                }

                // Every sub-group counts as visible. A group with at least one sub-group therefore
                // always stays expanded-visible.
                foreach (var subGroup in group.GetAllSubGroups())
                {
                    subGroup.ChangeStateAction?.Invoke();
                    isVisible++;
                }

                // A group is hidden when none of its checkboxes is visible and it has no
                // sub-groups.
                group.IsVisibleExpanded = isVisible > 0;
            }
        }

        public override async Task<bool> BeforeNavigate()
        {
            UpdateGroupsVisibility();

            return true;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            UpdateGroupsVisibility();
        }

        /// <summary>
        /// This is an async void handler started from ChangeStateAction, so it is fire-and-forget.
        /// Exceptions from the dialog are not observed by the caller.
        /// </summary>
        private async void AddEncryptionKey()
        {
            var inputModel = new AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel
            {
                HexMaxSize = _valnotecEncryptionKeyMaxLength,
                IsHexCheckedVisible = false

            };
            var viewModel = Mvx.IoCProvider.IoCConstruct<AddEncryptionKeyDialogViewModel>();
            viewModel.Title = Type == MonitoringType.Sms ? Resource.SmsEncryptionKey : Resource.TcpEncryptionKey;
            var result = await _navigationService.Navigate<AddEncryptionKeyDialogViewModel.AddEncryptionKeyDialogInputModel, string>(viewModel, inputModel);


            // A null result means the dialog was cancelled. In that case the previously stored
            // custom key is kept.
            EncryptionKeyValue = result ?? EncryptionKeyValue;
            // Cancelling with no custom key on record reverts the combo to Factory. This keeps
            // Custom from being shown with an empty key.
            if (result == null && string.IsNullOrEmpty(EncryptionKeyValue))
                EncryptionKey.SelectedItem = Resource.Factory;
        }

        private void Search(SearchMessage message)
        {
            // Only the screen currently shown contributes search results.
            if (!IsShown)
                return;

            var group = new SearchedElementsGroup
            {
                Header = Title
            };
            // Security results are added before event results, so they are listed first in the
            // group.
            SearchAssistant.AddGroup(this, _securityGroup, group, message.SearchText);
            SearchAssistant.AddGroup(this, _eventsGroup, group, message.SearchText);
            message.SearchElementsGroups.Add(group);
        }

        protected virtual void Initialize(NewConfigurationMessage message)
        {
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            // Installers get a read-only view unless the device supports the advanced installer
            // mode.
            IsReadOnly = IsInstallerMode && !_context.CurrentContext.Properties.Support.AdvancedInstaller; 

            // The encryption key section is hidden from installers entirely.
            SecurityGroup.IsVisible = !IsInstallerMode;

            // The event tree is rebuilt on every new configuration. Old items would otherwise stay
            // mixed with the new device's groups.
            EventsGroup.Items.Clear();

            foreach (var monitoringEventGroup in _context.ObservableDevice.MonitoringEventGroups)
            {
                var mainGroup = new MonitoringGroupListItemModel
                {
                    Id = (int)monitoringEventGroup.Id,
                    Text = monitoringEventGroup.Name,
                    Info = monitoringEventGroup.Description,
                    IsReadOnly = IsReadOnly,
                    IsInactive = IsReadOnly,
                };

                AddSubGroupsAndEvents(mainGroup, monitoringEventGroup);
                // Groups left with no shown events are not added at all.
                if (mainGroup.Items.Count > 0)
                {
                    // Actions are wired only after all children exist, and toggle texts are
                    // computed after that. Doing it earlier would miss items added later.
                    mainGroup.CreateSubItemsActions();
                    foreach (var group in mainGroup.GetAllSubGroups())
                        group.UpdateToggleText();

                    EventsGroup.Items.Add(mainGroup);
                }
            }
        }

        private void AddSubGroupsAndEvents(ListItemModel mainGroup, MonitoringEventGroupModel monitoringEventGroup)
        {
            foreach (var subGroup in monitoringEventGroup.SubGroups)
            {
                var subGroupViewModel = new MonitoringGroupListItemModel
                {
                    Id = (int)subGroup.Id,
                    Text = subGroup.Name,
                    Parent = mainGroup,
                    IsReadOnly = IsReadOnly,
                    IsInactive = IsReadOnly,
                };
                // Recursion follows the device's group nesting. A sub-group is kept only if it
                // ends up with at least one item.
                AddSubGroupsAndEvents(subGroupViewModel, subGroup);
                if (subGroupViewModel.CheckedObservable)
                    if (subGroupViewModel.Parent is MonitoringGroupListItemModel parentViewModel)
                        parentViewModel.SetCheckedWithNoActions(subGroupViewModel.CheckedObservable);

                if (subGroupViewModel.Items.Count > 0)
                    mainGroup.Items.Add(subGroupViewModel);
            }

            foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
            {
                // Only transmitter events that are flagged as monitoring events get a checkbox.
                // Other events are skipped.
                if (monitoringEvent is TransmitterMonitoringEventModel model)
                {
                    if (monitoringEvent.IsMonitoringEvent)
                    {
                        var monitoringEventViewModel = new CheckableListItemModel
                        {
                            Id = (int)monitoringEvent.DeviceEvent.Id,
                            Text = monitoringEvent.Name,
                            Parent = mainGroup,
                            ExtraData = monitoringEvent,
                            IsReadOnly = IsReadOnly,
                            IsInactive = IsReadOnly,

                            CheckedObservable = IsEventSelected(model)
                        };
                        // A selected event marks its parent checked without running the parent's
                        // actions. Otherwise loading could cascade the check to sibling events.
                        if (monitoringEventViewModel.CheckedObservable)
                            if (monitoringEventViewModel.Parent is MonitoringGroupListItemModel parentViewModel)
                                parentViewModel.SetCheckedWithNoActions(monitoringEventViewModel.CheckedObservable);


                        // Visibility here comes from the helper alone. The dual-SIM filter is
                        // applied later in UpdateGroupsVisibility.
                        var name = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var canBeVisible);

                        monitoringEventViewModel.Text = name;
                        monitoringEventViewModel.IsVisibleExpanded = canBeVisible;

                        mainGroup.Items.Add(monitoringEventViewModel);
                    }
                }
            }
        }

        /// <summary>
        /// Every checkbox state, unchecked included, is written back into its event model through
        /// the subclass's SetEvent.
        /// </summary>
        public void SynchronizeEvents()
        {
            foreach (var group in EventsGroup.Items.OfType<MonitoringGroupListItemModel>())
                foreach (var checkBox in group.GetAllCheckBoxes())
                {
                    var isSelected = checkBox.CheckedObservable;
                    var monitoringEvent = checkBox.ExtraData as TransmitterMonitoringEventModel;
                    PrepareEvent(monitoringEvent, isSelected);
                }
        }

        private void PrepareEvent(TransmitterMonitoringEventModel monitoringEvent, bool isSelected)
        {
            // Checkboxes that do not carry a transmitter event model are ignored.
            if (monitoringEvent == null)
                return;

            var model = new SetMonitoringEventModel()
            {
                MonitoringEventModel = monitoringEvent,
                IsSelected = isSelected,
            };
            SetEvent(model);
        }

        public int SynchronizeOrder => 0;
        /// <summary>
        /// Search and synchronization treat the screen as active only while it is visible.
        /// </summary>
        public bool IsShown => IsVisible;
    }
}
