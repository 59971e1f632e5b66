/*
 * Collects a phone number and, for each SMS-capable monitoring event, a choice between None and
 * one of the supplied custom messages, then turns these into a notification model. The events are
 * shown as a tree of expandable groups with one combo box per event. For editing, InitWith must
 * run before Prepare so that _basedOn is already set while the tree is built and stored choices
 * can be preselected. Initialize then places the phone field and wires its validation. AddCommand
 * walks the same tree recursively to collect every event that has a message chosen.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class AddTransmitterSmsNotificationDialogViewModel : BaseDialogViewModel<IList<SmsCustomMessageModel>, TransmitterSmsNotificationModel>
    {
        private IList<ListItemModel> _phoneNumberGroup;
        private IList<ListItemModel> _eventsGroup;
        private bool _isValid;
        public string AddButtonText { get; set; }

        private readonly PhoneNumberListItemModel _phoneNumber;
        private List<ComboBoxListItemModel> _comboBoxesWithActions;
        private readonly IDataContext _context;
        private TransmitterSmsNotificationModel _basedOn;
        private MonitoringHelper _monitoringHelper;

        public IList<ListItemModel> PhoneNumberGroup
        {
            get => _phoneNumberGroup;
            set { SetProperty(ref _phoneNumberGroup, value); }
        }

        public IList<ListItemModel> EventsGroup
        {
            get => _eventsGroup;
            set { SetProperty(ref _eventsGroup, value); }
        }

        public bool IsValid
        {
            get => _isValid;
            set { SetProperty(ref _isValid, value); }
        }

        /// <summary>
        /// Rebuilds the whole event tree on every call. _comboBoxesWithActions is emptied first so
        /// the parent refresh below only covers combos from this build.
        /// </summary>
        public override void Prepare(IList<SmsCustomMessageModel> messages)
        {
            _monitoringHelper = new MonitoringHelper(_context.ObservableDevice);

            _comboBoxesWithActions.Clear();

            EventsGroup = new List<ListItemModel>();
            // A top-level group is kept only if recursion gave it at least one subgroup or event,
            // so groups with no SMS-capable events never appear.
            foreach (var monitoringEventGroup in _context.ObservableDevice.MonitoringEventGroups)
            {
                var monitoringGroup = new GroupExpanderListItemModel
                {
                    Id = (int)monitoringEventGroup.Id,
                    Text = monitoringEventGroup.Name,
                    Info = monitoringEventGroup.DescriptionForNotifications
                };

                AddSubGroupsAndEvents(monitoringGroup, monitoringEventGroup, messages);

                if (monitoringGroup.Items.Count > 0)
                {
                    EventsGroup.Add(monitoringGroup);
                }
            }


            // Runs only after the tree is complete, so every parent of a preselected combo exists
            // when its extra info is updated.
            foreach (var comboBoxListItemModel in _comboBoxesWithActions)
            {
                UpdateParentExtraInfo(comboBoxListItemModel);
            }
        }

        /// <summary>
        /// Switches to edit mode. The stored number is loaded and IsValid is computed from it
        /// directly, before any edit happens.
        /// </summary>
        public void InitWith(TransmitterSmsNotificationModel parameter)
        {
            _basedOn = parameter;
            _phoneNumber.Value = parameter.PhoneNumber;
            IsValid = _phoneNumber.Value.IsPhoneNumber();
            AddButtonText = Resource.Save;
        }

        public override Task Initialize()
        {
            InitializeGroups();
            AddActions();
            return base.Initialize();
        }

        private void InitializeGroups()
        {
            PhoneNumberGroup = new List<ListItemModel>
            {
                _phoneNumber
            };
        }

        private void AddActions()
        {
            _phoneNumber.ChangeStateAction = () =>
            {
                IsValid = _phoneNumber.Value.IsPhoneNumber();
            };
        }

        public async void AddCommand()
        {
            var selectedEvents = new List<TransmitterSmsNotificationModel.SelectedEventModel>();

            // EventsGroup holds only group expanders built by Prepare, and each one is walked
            // depth-first.
            foreach (var groupExpanderListItemModel in EventsGroup.OfType<GroupExpanderListItemModel>())
            {
                AddSelectedEvents(groupExpanderListItemModel, selectedEvents);
            }

            await CloseCommand(new TransmitterSmsNotificationModel
            {
                PhoneNumber = _phoneNumber.Value,
                SelectedEvents = selectedEvents
            });
        }

        private void AddSelectedEvents(GroupExpanderListItemModel group, List<TransmitterSmsNotificationModel.SelectedEventModel> selectedEvents)
        {
            foreach (var monitoringEventsGroupOrEvent in group.Items)
            {
                if (monitoringEventsGroupOrEvent is GroupExpanderListItemModel grp)
                {
                    AddSelectedEvents(grp, selectedEvents);
                }
                else if (monitoringEventsGroupOrEvent is ComboBoxListItemModel comboBox)
                {
                    // A combo left on its first entry holds the Resource.None string rather than a
                    // message, so it is skipped. For messages [A, B] the items are [None, A, B],
                    // and picking B adds an entry carrying B.
                    if (!(comboBox.SelectedItem is SmsCustomMessageModel message)) continue;

                    // Event is read back from ExtraData, which Prepare set to the event's
                    // DeviceEvent.
                    selectedEvents.Add(new TransmitterSmsNotificationModel.SelectedEventModel
                    {
                        Event = comboBox.ExtraData as MonitoringEventBase,
                        Message = message
                    });
                }
            }
        }

        /// <summary>
        /// Nested subgroups are built and attached before this group's own events, so subgroups
        /// come first in Items. An empty subgroup is dropped, just like an empty top-level group.
        /// </summary>
        private void AddSubGroupsAndEvents(ListItemModel mainGroup, MonitoringEventGroupModel monitoringEventGroup, IList<SmsCustomMessageModel> messages)
        {
            foreach (var group in monitoringEventGroup.SubGroups)
            {
                var monitoringSubGroup = new GroupExpanderListItemModel
                {
                    Id = (int)group.Id,
                    Text = group.Name,
                    IsVisible = true,
                    IsVisibleExpanded = true,
                    Parent = mainGroup
                };

                AddSubGroupsAndEvents(monitoringSubGroup, group, messages);

                if (monitoringSubGroup.Items.Count > 0)
                {
                    mainGroup.Items.Add(monitoringSubGroup);
                }
            }

            foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
            {
                // Events not flagged for SMS notification get no combo box at all.
                if (!monitoringEvent.IsSmsNotificationEvent) continue;

                // The helper supplies both the label and whether the row is visible. Hidden rows
                // are still added and still collected by AddCommand.
                var text = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var isVisible);

                var comboBoxModel = new ComboBoxMonitoringItemModel
                {
                    Id = (int)monitoringEvent.DeviceEvent.Id,
                    Text = text,
                    ExtraData = monitoringEvent.DeviceEvent,
                    IsVisible = isVisible,
                    IsVisibleExpanded = isVisible,
                    Parent = mainGroup
                };
                // Every later selection change refreshes the parent's extra info through the same
                // method that Prepare uses after the build.
                comboBoxModel.ChangeStateActionWithCaller += UpdateParentExtraInfo;
                comboBoxModel.ComboBoxItems = new List<object>{Resource.None};
                foreach (var message in messages)
                {
                    comboBoxModel.ComboBoxItems.Add(message);
                }

                // Preselection only happens if InitWith ran earlier. The first stored entry whose
                // Event equals this DeviceEvent is used.
                if (_basedOn != null)
                {
                    var items = _basedOn.SelectedEvents.FirstOrDefault(e =>
                        e.Event.Equals(monitoringEvent.DeviceEvent));
                    if (items != null)
                    {
                        comboBoxModel.SelectedItem = items.Message;
                    }
                }

                mainGroup.Items.Add(comboBoxModel);
                // Index 0 is Resource.None, so only combos that start with a message chosen are
                // queued for the parent refresh in Prepare.
                if (comboBoxModel.SelectedIndex > 0)
                {
                    _comboBoxesWithActions.Add(comboBoxModel);
                }
            }
        }

        private void UpdateParentExtraInfo(ListItemModel sender)
        {
            // The predicate counts a combo as set when anything past the None entry is selected.
            WindowHelper.Expander.UpdateParentExtraInfo(sender, cb => cb.SelectedIndex > 0);
        }
    }
}
