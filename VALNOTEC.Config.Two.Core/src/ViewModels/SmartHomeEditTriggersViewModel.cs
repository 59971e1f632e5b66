using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// Dialog for editing smart-home triggers; it returns the three trigger kinds together and will
	/// not close while their total exceeds the panel's per-model limit.
	/// </summary>
	public class SmartHomeEditTriggersViewModel : BaseDialogViewModel<object[], SmartHomeEditTriggersViewModelResult>
	{
		public override string Title => Resource.EditTriggers;

		#region -------------- Properties ---------------------

		private bool _isTimetableSelected;
		public bool IsTimetableSelected
		{
			get => _isTimetableSelected;
			set => SetProperty(ref _isTimetableSelected, value);
		}

		private bool _isDeviceEventSelected;
		public bool IsDeviceEventSelected
		{
			get => _isDeviceEventSelected;
			set => SetProperty(ref _isDeviceEventSelected, value);
		}

		private bool _isSmartDevicesStateSelected;
		public bool IsSmartDevicesStateSelected
		{
			get => _isSmartDevicesStateSelected;
			set => SetProperty(ref _isSmartDevicesStateSelected, value);
		}

		private GroupListItemModel _eventsGroup = new GroupListItemModel
		{
			Text = Resource.ReactToEvents
		};
		public GroupListItemModel EventsGroup
		{
			get => _eventsGroup;
			set => SetProperty(ref _eventsGroup, value);
		}

		private ObservableCollection<TimetableTriggerViewModel> _timetableViewModels;
		public ObservableCollection<TimetableTriggerViewModel> TimetableViewModels
		{
			get => _timetableViewModels;
			set => SetProperty(ref _timetableViewModels, value);
		}

		private ObservableCollection<SmartDeviceObservable> _smartDevices;
		public ObservableCollection<SmartDeviceObservable> SmartDevices
		{
			get => _smartDevices;
			set => SetProperty(ref _smartDevices, value);
		}

		private readonly IList<CheckableListItemModel> _visibleMonitoringEventItems;
		private readonly IDataContext _context;
		private readonly MonitoringHelper _monitoringHelper;

		#endregion

		#region ------------- Constructor ---------------

		public SmartHomeEditTriggersViewModel(IDataContext context)
		{
			_context = context;
			_monitoringHelper = new MonitoringHelper(context.ObservableDevice);

			_visibleMonitoringEventItems = new List<CheckableListItemModel>();

			CreateObservableCollections();
		}

		#endregion

		#region ----------- Methods ---------------------

		private void CreateObservableCollections()
		{
			SmartDevices = new ObservableCollection<SmartDeviceObservable>();
			// Re-raising the property on every add or remove lets bindings on the collection
			// property refresh, not only bindings on its items.
			SmartDevices.CollectionChanged += (s, e) => RaisePropertyChanged(() => SmartDevices);
			TimetableViewModels = new ObservableCollection<TimetableTriggerViewModel>();
			TimetableViewModels.CollectionChanged += (s, e) => RaisePropertyChanged(() => TimetableViewModels);
		}

		/// <summary>
		/// Every time the view appears it switches back to the device-events tab.
		/// </summary>
		public override void ViewAppearing()
		{
			base.ViewAppearing();

			DeviceEventSelectedCommand();
		}

		/// <summary>
		/// The event and device lists must be built before the incoming triggers are restored,
		/// because restoring only marks items that already exist in SmartDevices and
		/// _visibleMonitoringEventItems.
		/// </summary>
		public override void Prepare(object[] parameter)
		{
			InitializeMonitoringEvents();
			InitializeDevices();

			foreach (var timeTrigger in parameter.OfType<SmartHomeTimeTriggerObservable>())
			{
				var timetableModel = new TimetableTriggerViewModel();
				timetableModel.DaysOfWeekListItem.SelectDaysOfWeek(timeTrigger.DaysOfWeek);
				timetableModel.Time.Time = timeTrigger.Time;
				TimetableViewModels.Add(timetableModel);
			}

			foreach (var deviceTrigger in parameter.OfType<SmartHomeTriggerObservable>())
			{
				// Devices are matched by display name; a trigger whose device is no longer present
				// is dropped, and with duplicate names only the first device gets it.
				var smartDevice = SmartDevices.FirstOrDefault(d => string.Equals(d.DisplayName, deviceTrigger.ConnectedDevice.DisplayName));
				if (smartDevice == null)
				{
					continue;
				}

				foreach (var trigger in smartDevice.Triggers)
				{
					var triggerItem = trigger.ListItemModel.ListItem;
					var deviceTriggerItem = deviceTrigger.ListItemModel.ListItem;

					var check = false;
					// Requiring the same Id and the same runtime type is what lets the casts below
					// succeed.
					if (triggerItem.Id == deviceTriggerItem.Id && triggerItem.GetType() == deviceTriggerItem.GetType())
					{
						if (deviceTriggerItem is RangeSliderListItemModel rangeSlider)
						{
							(triggerItem as RangeSliderListItemModel).Value = rangeSlider.Value;
							(triggerItem as RangeSliderListItemModel).LowerValue = rangeSlider.LowerValue;
							check = true;
						}

						if (deviceTriggerItem is RangeSliderFloatingListItemModel rangeFloatingSlider)
						{
							(triggerItem as RangeSliderFloatingListItemModel).Value = rangeFloatingSlider.Value;
							(triggerItem as RangeSliderFloatingListItemModel).LowerValue = rangeFloatingSlider.LowerValue;
							check = true;
						}

						if (deviceTriggerItem is CheckableListItemModel checkable)
						{
							(triggerItem as CheckableListItemModel).Checked = checkable.Checked;
							check = true;
						}

						if (deviceTriggerItem is ComboBoxListItemModel comboBox)
						{
							(triggerItem as ComboBoxListItemModel).SelectedItem = comboBox.SelectedItem;
							check = true;
						}

						// A trigger is selected when any value was copied into it, or when the
						// incoming trigger was already selected.
						trigger.ListItemModel.IsSelected = check || deviceTrigger.ListItemModel.IsSelected;
					}
				}
			}

			foreach (var eventTrigger in parameter.OfType<JallanorEvent>())
			{
				// Only events listed in _visibleMonitoringEventItems can be restored, and an event
				// matches through either its CPX form or its zone form.
				var monitoringEvent = _visibleMonitoringEventItems.FirstOrDefault(el =>
					el.ExtraData is MonitoringEventModelBase eventModel &&
					(eventTrigger.Equals(eventModel.SmartHomeCpxEvent) ||
					 eventTrigger.Equals(eventModel.SmartHomeZoneEvent)));
				if (monitoringEvent == null)
				{
					continue;
				}

				monitoringEvent.Checked = true;
				// Two items exist only for events with both forms; AddZoneEventSourceRadios adds
				// the Monitoring radio first and the Smarthome radio second, and this indexing
				// depends on that order.
				if (monitoringEvent.Items.Count == 2)
				{
					(monitoringEvent.Items[0] as RadioButtonItemModel).Checked =
						eventTrigger.Source == JallanorEventSource.Monitoring;
					(monitoringEvent.Items[1] as RadioButtonItemModel).Checked =
						eventTrigger.Source == JallanorEventSource.Smarthome;
				}
			}
		}

		#region ------------------ Commands -------------------

		/// <summary>
		/// The three tab flags are kept mutually exclusive; each command sets one flag and clears
		/// the other two.
		/// </summary>
		public void DeviceEventSelectedCommand()
		{
			IsDeviceEventSelected = true;
			IsTimetableSelected = IsSmartDevicesStateSelected = false;
		}

		public void TimetablesSelectedCommand()
		{
			IsTimetableSelected = true;
			IsDeviceEventSelected = IsSmartDevicesStateSelected = false;
		}

		public void SmartDevicesStateSelectedCommand()
		{
			IsSmartDevicesStateSelected = true;
			IsTimetableSelected = IsDeviceEventSelected = false;
		}

		public async void SaveCommand()
		{
			var result = new SmartHomeEditTriggersViewModelResult
			{
				SmartDevicesTriggers = GetAllDeviceTriggers(),
				MonitoringEventsTriggers = GetAllMonitoringEvents(),
				TimeTriggers = GetAllTimeTriggers()
			};

			// Time triggers with no days are already left out and do not count. With a limit of
			// 16, for example, 10 time triggers, 5 events and 2 device states make 17, so the
			// dialog shows the message and stays open.
			var countOfTriggers = result.TimeTriggers.Count + result.MonitoringEventsTriggers.Count + result.SmartDevicesTriggers.Count;
			if (countOfTriggers > _context.CurrentContext.Counts.SmartHomeTriggersPerModel)
			{
				var informerMessage =
					Functions.FormatTemplateWith(Resource.TooManyTriggersSelected,
						_context.CurrentContext.Counts.SmartHomeTriggersPerModel, countOfTriggers);
				await DialogAssistant.ShowInfoDialog(_navigationService, null, informerMessage,
					Resource.AllTriggersAreOccupied, false);
				return;
			}

			await CloseCommand(result);
		}

		#endregion

		#region --------------------- Helpers ------------

		private void InitializeDevices()
		{
			SmartDevices.Clear();
			foreach (var device in _context.ObservableDevice.SmartDevices)
			{
				// The dialog edits the objects returned by Clone(); a clone that is not a
				// SmartDeviceObservable is skipped.
				if (device.Clone() is SmartDeviceObservable smartDevice)
				{
					smartDevice.ShowTriggers = true;
					SmartDevices.Add(smartDevice);
				}
			}
			RaisePropertyChanged(() => SmartDevices);
		}

		private ICollection<SmartHomeTriggerObservable> GetAllDeviceTriggers()
		{
			var deviceTriggers = new List<SmartHomeTriggerObservable>();
			foreach (var device in SmartDevices)
			{
				foreach (var deviceTrigger in device.Triggers)
				{
					if (deviceTrigger.ListItemModel.IsSelected)
					{
						deviceTriggers.Add(deviceTrigger);
					}
				}
			}
			return deviceTriggers;
		}

		public void AddTimetableCommand()
		{
			TimetableViewModels.Add(new TimetableTriggerViewModel());
		}

		public async void RemoveTimetablesCommand(object elements)
		{
			// The selection is copied into an array before the confirmation await, so the removal
			// loop walks a fixed set.
			var modelsCollection = ((IEnumerable)elements).Cast<TimetableTriggerViewModel>().ToArray();
			if (modelsCollection.Length == 0)
			{
				return;
			}

			var viewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

			var result = await _navigationService.Navigate<int, bool>(viewModel, modelsCollection.Length);
			if (!result)
			{
				return;
			}

			foreach (var model in modelsCollection)
			{
				TimetableViewModels.Remove(model);
			}
		}

		private ICollection<SmartHomeTimeTriggerObservable> GetAllTimeTriggers()
		{
			var timeTriggers = new List<SmartHomeTimeTriggerObservable>();
			foreach (var timetableModel in TimetableViewModels)
			{
				var daysOfWeek = timetableModel.DaysOfWeekListItem.DaysOfWeek
					.Where(e => e.IsSelected)
					.Select(e => e.DayOfWeek.ToJallanorDayOfWeek())
					.ToList();

				// A timetable with no day selected is silently dropped rather than saved.
				if (daysOfWeek.Count == 0)
				{
					continue;
				}

				var smartHomeTimeTrigger = new SmartHomeTimeTriggerObservable
				{
					Time = timetableModel.Time.Time,
					DaysOfWeek = daysOfWeek
				};

				timeTriggers.Add(smartHomeTimeTrigger);
			}
			return timeTriggers;
		}

		private void InitializeMonitoringEvents()
		{
			EventsGroup.Items.Clear();
			_visibleMonitoringEventItems.Clear();

			foreach (var monitoringEventGroup in _context.ObservableDevice.MonitoringEventGroups)
			{
				var mainGroup = new MonitoringGroupListItemModel
				{
					Id = (int)monitoringEventGroup.Id,
					Text = monitoringEventGroup.Name,
					Info = monitoringEventGroup.Description
				};
				AddSubGroupsAndEvents(mainGroup, monitoringEventGroup);

				// Groups that end up with no smart-home events are left out of the tree.
				// Sub-groups get the same check further down.
				if (mainGroup.Items.Count <= 0)
				{
					continue;
				}

				mainGroup.CreateSubItemsActions();
				foreach (var monitoringEvent in mainGroup.GetAllSubGroups())
				{
					monitoringEvent.UpdateToggleText();
				}

				EventsGroup.Items.Add(mainGroup);
			}
		}

		private void AddSubGroupsAndEvents(
			ListItemModel mainGroup,
			MonitoringEventGroupModel monitoringEventGroup)
		{
			foreach (var subGroup in monitoringEventGroup.SubGroups)
			{
				var subGroupListItemModel = new MonitoringGroupListItemModel
				{
					Id = (int)subGroup.Id,
					Text = subGroup.Name,
					Parent = mainGroup
				};
				AddSubGroupsAndEvents(subGroupListItemModel, subGroup);
				if (subGroupListItemModel.CheckedObservable)
				{
					(subGroupListItemModel.Parent as MonitoringGroupListItemModel)?.SetCheckedWithNoActions(subGroupListItemModel.CheckedObservable);
				}

				if (subGroupListItemModel.Items.Count > 0)
				{
					mainGroup.Items.Add(subGroupListItemModel);
				}
			}

			foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
			{
				// Only CPX monitoring events flagged as smart-home events can become triggers.
				if (!(monitoringEvent is CpxMonitoringEventModel) || !monitoringEvent.IsSmartHomeEvent)
				{
					continue;
				}

				var monitoringEventModel = new CheckableListItemModel
				{
					Id = (int)monitoringEvent.DeviceEvent.Id,
					Text = monitoringEvent.Name,
					Parent = mainGroup,
					ExtraData = monitoringEvent,
					CheckedObservable = false
				};
				// The source choice is offered only when the event exists both as a zone event and
				// as a CPX event.
				if (monitoringEvent.IsSmartHomeZoneEvent && monitoringEvent.IsSmartHomeCpxEvent)
				{
					AddZoneEventSourceRadios(monitoringEventModel);
				}
				if (monitoringEventModel.CheckedObservable)
				{
					(monitoringEventModel.Parent as MonitoringGroupListItemModel)?.SetCheckedWithNoActions(monitoringEventModel.CheckedObservable);
				}

				// This replaces the name set in the initializer with the helper's control name.
				monitoringEventModel.Text = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var isVisibleExpanded);
				monitoringEventModel.IsVisibleExpanded = isVisibleExpanded;
				// Only events that are visible-expanded can be restored in Prepare or saved in
				// AddMonitoringGroupEvents.
				if (monitoringEventModel.IsVisibleExpanded)
				{
					_visibleMonitoringEventItems.Add(monitoringEventModel);
				}
				mainGroup.Items.Add(monitoringEventModel);
			}
		}

		private void AddZoneEventSourceRadios(CheckableListItemModel itemModel)
		{
			// Monitoring, shown as "Always", starts out checked, so an event with radios saves as
			// a zone event unless the user changes it.
			var radioMonitoring = new RadioButtonItemModel
			{
				ExtraData = JallanorEventSource.Monitoring,
				Text = Resource.Always,
				Checked = true,
				IsVisible = false
			};
			var radioSmarthome = new RadioButtonItemModel
			{
				ExtraData = JallanorEventSource.Smarthome,
				Text = Resource.WhenZoneIsMonitored,
				Checked = false,
				IsVisible = false
			};
			radioSmarthome.OthersRadioButtons.Add(radioMonitoring);
			radioMonitoring.OthersRadioButtons.Add(radioSmarthome);

			itemModel.Items.Add(radioMonitoring);
			itemModel.Items.Add(radioSmarthome);
		}

		private ICollection<JallanorEvent> GetAllMonitoringEvents()
		{
			var events = new List<JallanorEvent>();
			foreach (var model in EventsGroup.Items)
			{
				// Items that are not monitoring groups become null here and are skipped.
				AddMonitoringGroupEvents(events, model as MonitoringGroupListItemModel);
			}
			return events;
		}

		private void AddMonitoringGroupEvents(ICollection<JallanorEvent> events,
			MonitoringGroupListItemModel group)
		{
			if (group == null)
			{
				return;
			}

			foreach (var item in group.Items)
			{
				if (item is MonitoringGroupListItemModel monitoringGroup)
				{
					AddMonitoringGroupEvents(events, monitoringGroup);
				}
				if (!(item is CheckableListItemModel model) || !model.CheckedObservable || !model.IsVisibleExpanded ||
					!(model.ExtraData is MonitoringEventModelBase monitoringEvent))
				{
					continue;
				}

				var subSelectedItem = model.Items.FirstOrDefault(e => e is RadioButtonItemModel radio && radio.Checked);
				// With no checked radio the event saves as a CPX event. A checked radio's label is
				// appended to the saved text.
				switch (subSelectedItem?.ExtraData ?? JallanorEventSource.Smarthome)
				{
					case JallanorEventSource.Smarthome:
						events.Add(new CpxEvent
						{
							Name = monitoringEvent.SmartHomeCpxEvent.Name,
							Detail = monitoringEvent.SmartHomeCpxEvent.Detail,
							Text = model.Text + (subSelectedItem == null ? string.Empty : " - " + subSelectedItem.Text)
						});
						break;
					case JallanorEventSource.Monitoring:
						events.Add(new ZoneEvent
						{
							Name = monitoringEvent.SmartHomeZoneEvent.Name,
							Detail = monitoringEvent.SmartHomeZoneEvent.Detail,
							Text = model.Text + (subSelectedItem == null ? string.Empty : " - " + subSelectedItem.Text)
						});
						break;
				}
			}
		}

		#endregion
		#endregion
	}
}
