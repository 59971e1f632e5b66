/*
 * Collects a phone number and, for each SMS-capable monitoring event of the panel, whether the
 * number is notified of it, then turns these into a notification model. The events are shown as a
 * tree of expandable groups with one checkbox per event. For editing, InitWith must run before the
 * dialog is opened so that _basedOn is already set while Initialize builds the tree and stored
 * selections can be preselected. AddCommand walks the same tree recursively to record every event's
 * state.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Device.Events;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class AddSmsNotificationDialogViewModel : BaseDialogViewModel<SmsNotificationModel, SmsNotificationModel>
    {
        private IList<ListItemModel> _phoneNumberGroup;
        private IList<ListItemModel> _eventsGroup;
        private bool _isValid;
        public string AddButtonText { get; set; } = Resource.Add;

        private readonly PhoneNumberListItemModel _phoneNumber;
        private readonly List<CheckableListItemModel> _eventCheckBoxes = new List<CheckableListItemModel>();
        private readonly IDataContext _context;
        private SmsNotificationModel _basedOn;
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

        public AddSmsNotificationDialogViewModel(IDataContext context)
        {
            _context = context;
            _phoneNumber = new PhoneNumberListItemModel(15)
            {
                Text = Resource.PhoneNumber,
                ErrorMessage = Resource.InvalidDataFormat
            };
        }

        /// <summary>
        /// Switches to edit mode. The stored number is loaded and IsValid is computed from it
        /// directly, before any edit happens.
        /// </summary>
        public void InitWith(SmsNotificationModel parameter)
        {
            _basedOn = parameter;
            _phoneNumber.Value = parameter.PhoneNumber;
            IsValid = _phoneNumber.Value.IsPhoneNumber();
            AddButtonText = Resource.Save;
        }

        /// <summary>
        /// A notification passed as navigation parameter is edited like one given to InitWith.
        /// </summary>
        public override void Prepare(SmsNotificationModel parameter)
        {
            if (parameter != null)
            {
                InitWith(parameter);
            }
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

            BuildEventsTree();
        }

        private void AddActions()
        {
            _phoneNumber.ChangeStateAction = () =>
            {
                IsValid = _phoneNumber.Value.IsPhoneNumber();
            };
        }

        /// <summary>
        /// A top-level group is kept only if recursion gave it at least one subgroup or event, so
        /// groups with no SMS-capable events never appear.
        /// </summary>
        private void BuildEventsTree()
        {
            _monitoringHelper = new MonitoringHelper(_context.ObservableDevice);
            _eventCheckBoxes.Clear();

            EventsGroup = new List<ListItemModel>();
            foreach (var monitoringEventGroup in _context.ObservableDevice.MonitoringEventGroups)
            {
                var monitoringGroup = new GroupExpanderListItemModel
                {
                    Id = (int)monitoringEventGroup.Id,
                    Text = monitoringEventGroup.Name,
                    Info = monitoringEventGroup.DescriptionForNotifications
                };

                AddSubGroupsAndEvents(monitoringGroup, monitoringEventGroup);

                if (monitoringGroup.Items.Count > 0)
                {
                    EventsGroup.Add(monitoringGroup);
                }
            }

            // Runs once the tree is complete, so every parent of a preselected event exists.
            foreach (var checkBox in _eventCheckBoxes.Where(c => c.Checked))
            {
                UpdateParentExtraInfo(checkBox);
            }
        }

        /// <summary>
        /// Subgroups come first in Items, then this group's own events; an empty subgroup is
        /// dropped.
        /// </summary>
        private void AddSubGroupsAndEvents(ListItemModel mainGroup, MonitoringEventGroupModel monitoringEventGroup)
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

                AddSubGroupsAndEvents(monitoringSubGroup, group);

                if (monitoringSubGroup.Items.Count > 0)
                {
                    mainGroup.Items.Add(monitoringSubGroup);
                }
            }

            foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
            {
                if (!monitoringEvent.IsSmsNotificationEvent) continue;

                var text = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var isVisible);

                var checkBox = new CheckableListItemModel
                {
                    Id = (int)monitoringEvent.DeviceEvent.Id,
                    Text = text,
                    ExtraData = monitoringEvent.DeviceEvent,
                    IsVisible = isVisible,
                    IsVisibleExpanded = isVisible,
                    Parent = mainGroup,
                    Checked = _basedOn != null && _basedOn.EventsState.Selected(monitoringEvent.DeviceEvent)
                };
                checkBox.ChangeStateActionWithCaller += UpdateParentExtraInfo;

                mainGroup.Items.Add(checkBox);
                _eventCheckBoxes.Add(checkBox);
            }
        }

        /// <summary>
        /// Each expander above the sender shows Selected while any event below it is checked.
        /// </summary>
        private void UpdateParentExtraInfo(ListItemModel sender)
        {
            var parent = sender?.Parent as GroupExpanderListItemModel;
            while (parent != null)
            {
                parent.ExtraInfoRight = HasCheckedEvent(parent) ? Resource.Selected : string.Empty;
                parent = parent.Parent as GroupExpanderListItemModel;
            }
        }

        private static bool HasCheckedEvent(ListItemModel group)
        {
            return group.Items.Any(item => (item is CheckableListItemModel checkBox && checkBox.Checked) ||
                                           (item is GroupExpanderListItemModel subGroup && HasCheckedEvent(subGroup)));
        }

        /// <summary>
        /// Every SMS-capable event gets an entry, selected or not, so the result replaces the whole
        /// selection of an edited notification.
        /// </summary>
        public async void AddCommand()
        {
            var eventsState = new DeviceEventsSelectionList();

            foreach (var checkBox in _eventCheckBoxes)
            {
                if (checkBox.ExtraData is MonitoringEventBase deviceEvent)
                {
                    eventsState.SetEvent(deviceEvent, checkBox.Checked);
                }
            }

            await CloseCommand(new SmsNotificationModel
            {
                PhoneNumber = _phoneNumber.Value,
                EventsState = eventsState
            });
        }
    }
}
