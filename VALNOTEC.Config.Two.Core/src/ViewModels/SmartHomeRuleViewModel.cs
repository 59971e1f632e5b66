using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.DataContext;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.Models.MonitoringEvent;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Rules;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	public class SmartHomeRuleViewModel : BaseViewModel, ISmartHomeActionsHolder, IContextUpdater, ISearchViewModel
	{
		#region properties

		private GroupListItemModel _generalOptionsGroup;
		private readonly TextListItemModel _name;
		private ObservableCollection<SmartHomeActionObservable> _actions;
		private ObservableCollection<object> _triggers;
		private int _selectedTriggerIndex;
		private SmartHomeRuleObservable _rule;
		private readonly List<MonitoringEventModelBase> _smartHomeMonitoringEvents;
		private readonly IDataContext _context;
		protected MonitoringHelper _monitoringHelper;
		private readonly ISmartHomeService _smartHomeService;

		public GroupListItemModel GeneralOptionsGroup
		{
			get { return _generalOptionsGroup; }
			set { SetProperty(ref _generalOptionsGroup, value); }
		}

		public ObservableCollection<SmartHomeActionObservable> Actions
		{
			get { return _actions; }
			set { SetProperty(ref _actions, value); }
		}

		public ObservableCollection<object> Triggers
		{
			get { return _triggers; }
			set { SetProperty(ref _triggers, value); }
		}

		public int SelectedTriggerIndex
		{
			get { return _selectedTriggerIndex; }
			set { SetProperty(ref _selectedTriggerIndex, value); }
		}

		public SmartHomeRuleObservable Rule
		{
			get { return _rule; }
			set { SetProperty(ref _rule, value); }
		}

		public override string Title => Rule.DisplayName;

		/// <summary>
		/// Reads the limit from the current context at each get. Example: 3 triggers with a limit
		/// of 10 gives "Triggers  3/10".
		/// </summary>
		public string TriggersHeaderText => $@"{Resource.Triggers}  {Triggers.Count}/{_context.CurrentContext.Counts.SmartHomeTriggersPerModel}";

		public string ActionsHeaderText => $@"{Resource.ActionsExecution}  {Actions.Count}/{_context.CurrentContext.Counts.SmartHomeActionsPerModel}";

		#endregion

		#region constructor

		public SmartHomeRuleViewModel(IDataContext context, ISmartHomeService smartHomeService)
		{
			_generalOptionsGroup = new GroupListItemModel() { Text = Resource.Details };
			_name = new TextListItemModel(31) { Text = Resource.Name, Hint = Resource.EnterName };
			_smartHomeMonitoringEvents = new List<MonitoringEventModelBase>();
			_monitoringHelper = new MonitoringHelper(context.ObservableDevice);
			_smartHomeService = smartHomeService;
			_context = context;

			// Order matters: Initialize fills Actions and Triggers, so the collections must exist
			// first. The name handler writes to Rule, so Rule must be set before the user can edit
			// the name.
			InitializeGroups();
			InitializeCollections();
			AddActions();

			Rule = new SmartHomeRuleObservable();
			Initialize(Rule);
		}

		/// <summary>
		/// Collection changes do not raise the header properties on their own, so both handlers
		/// raise them here.
		/// </summary>
		private void InitializeCollections()
		{
			Actions = new ObservableCollection<SmartHomeActionObservable>();
			Actions.CollectionChanged += (s, e) =>
			{
				RaisePropertyChanged(() => Actions);
				RaisePropertyChanged(() => ActionsHeaderText);
			};

			Triggers = new ObservableCollection<object>();
			Triggers.CollectionChanged += (s, e) =>
			{
				RaisePropertyChanged(() => Triggers);
				RaisePropertyChanged(() => TriggersHeaderText);
			};
		}

		#endregion

		#region methods

		/// <summary>
		/// The close callback is passed on with the message, so the screen closes only when the
		/// receiver invokes it.
		/// </summary>
		public void Remove()
		{
			_messenger.Publish(new RemoveSmartHomeRuleMessage(this, async () => await CloseCommand()));
		}

		/// <summary>
		/// A trigger is matched against three types; one that is none of them adds no search
		/// element.
		/// </summary>
		public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
		{
			sender.AddGroup(_generalOptionsGroup, searchedElementGroup, message.SearchText, Title, this);

			foreach (object trigger in Triggers)
			{
				var monitoringEvent = trigger as JallanorEvent;
				if (monitoringEvent != null)
					sender.AddSearchElement(Resource.Triggers + " [" + Resource.MonitoringCenter + "]", monitoringEvent.Text, searchedElementGroup, message.SearchText, Rule.Name, this, trigger);

				var smartHomeTrigger = trigger as SmartHomeTriggerObservable;
				if (smartHomeTrigger != null)
					sender.AddSearchElement(Resource.Triggers + " [" + Resource.SmartDevices + "]", smartHomeTrigger.Text + ": " + smartHomeTrigger.DetailText, searchedElementGroup, message.SearchText, Rule.Name, this, trigger);

				var timeTrigger = trigger as SmartHomeTimeTriggerObservable;
				if (timeTrigger != null)
					sender.AddSearchElement(Resource.Triggers + " [" + Resource.Timetables + "]", timeTrigger.DaysText + " [" + timeTrigger.TimeText + "]", searchedElementGroup, message.SearchText, Rule.Name, this, trigger);
			}

			foreach (SmartHomeActionObservable action in Actions)
			{
				// Actions with no smart device are not searchable. The label falls back to
				// DisplayName when the device Name is empty.
				if (action.SmartDevice != null)
				{
					string deviceName = String.IsNullOrEmpty(action.SmartDevice.Name) ? action.SmartDevice.DisplayName : action.SmartDevice.Name;
					sender.AddSearchElement(Resource.Actions + " [" + deviceName + "]", action.Action.GetActionText(), searchedElementGroup, message.SearchText, Rule.Name, this, action);
				}
			}
		}

		private void AddActions()
		{
			// Every edit of the name field is copied straight into Rule.Name.
			_name.ChangeStateAction = () =>
			{
				Rule.Name = _name.Value;
			};
		}

		private void InitializeGroups()
		{
			GeneralOptionsGroup.Items = new List<ListItemModel> { _name };
		}

		public void Initialize(SmartHomeRuleObservable rule)
		{
			Rule = rule;

			_name.Value = rule.Name;
			// The hint shows the stored name, so it stays visible when the field is emptied.
			_name.Hint = rule.Name;

			CreateMonitoringEventsCollection();
			InitializeActions(rule);
			InitializeTriggers(rule);
		}

		private void CreateMonitoringEventsCollection()
		{
			// Cleared first so that calling Initialize again does not duplicate entries.
			_smartHomeMonitoringEvents.Clear();

			foreach (var group in _context.ObservableDevice.MonitoringEventGroups)
				_smartHomeMonitoringEvents.AddRange(AllSmartHomeEventsFromGroup(group));
		}

		/// <summary>
		/// Depth-first: events from subgroups come before the group's own. Only smart-home events
		/// that are CpxMonitoringEventModel are kept.
		/// </summary>
		private IList<MonitoringEventModelBase> AllSmartHomeEventsFromGroup(MonitoringEventGroupModel monitoringEventGroup)
		{
			var monitoringEvents = new List<MonitoringEventModelBase>();

			foreach (var groupModel in monitoringEventGroup.SubGroups)
				monitoringEvents.AddRange(AllSmartHomeEventsFromGroup(groupModel));

			var bestOfCurrentGroup = monitoringEventGroup.MonitoringEvents.Where(e => e.IsSmartHomeEvent && e is CpxMonitoringEventModel);
			monitoringEvents.AddRange(bestOfCurrentGroup);

			return monitoringEvents;
		}

		/// <summary>
		/// Rebuilds Triggers grouped by kind: smart-device events, then schedules, then CPX events,
		/// then zone events. An event whose device or monitoring event cannot be found is dropped
		/// from the list.
		/// </summary>
		private void InitializeTriggers(SmartHomeRuleObservable rule)
		{
			Triggers.Clear();

			if (rule.Events == null)
				return;

			foreach (ZwEvent zwEvent in rule.Events.OfType<ZwEvent>())
			{
				// int.Parse throws FormatException if Detail is not a whole number.
				// SingleOrDefault throws if two smart devices share the node.
				int nodeId = int.Parse(zwEvent.Detail);
				SmartDeviceObservable deviceObservable = _context.CpxObservableDevice.SmartDevices.OfType<SmartDeviceObservable>().SingleOrDefault(e => e.Node == nodeId);
				if (deviceObservable != null)
				{
					SmartHomeTriggerObservable triggerObservable = deviceObservable.Triggers.FirstOrDefault(t => t.ZwEvent.Equals(zwEvent));
					if (triggerObservable == null)
						continue;
					triggerObservable.ZwEvent.MatchTo(zwEvent);
					triggerObservable.SyncModelToEvent(zwEvent);
					Triggers.Add(triggerObservable);
				}				
			}

			foreach (TimeEvent timeEvent in rule.Events.OfType<TimeEvent>())
			{
				var trigger = new SmartHomeTimeTriggerObservable
				{
					DaysOfWeek = timeEvent.DaysOfWeek,
					Time = timeEvent.Time
				};

				Triggers.Add(trigger);
			}

			// Needs _smartHomeMonitoringEvents, so CreateMonitoringEventsCollection must run
			// first.
			foreach (CpxEvent cpxEvent in rule.Events.OfType<CpxEvent>())
			{
				var monitoringEvent = _smartHomeMonitoringEvents.FirstOrDefault(e => cpxEvent.Equals(e.SmartHomeCpxEvent));
				if (monitoringEvent != null)
				{
					string eventName = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var hasText);
					// Zone-based monitoring events get a suffix that separates them from ZoneEvent
					// triggers, which are labelled "Always" below.
					cpxEvent.Text = monitoringEvent.IsSmartHomeZoneEvent ? eventName + " - " + Resource.WhenZoneIsMonitored : eventName;
					Triggers.Add(cpxEvent);
				}
			}

			foreach (ZoneEvent zoneEvent in rule.Events.OfType<ZoneEvent>())
			{
				var monitoringEvent = _smartHomeMonitoringEvents.FirstOrDefault(e => zoneEvent.Equals(e.SmartHomeZoneEvent));
				if (monitoringEvent != null)
				{
					string eventName = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out var hasText);
					zoneEvent.Text = eventName + " - " + Resource.Always;
					Triggers.Add(zoneEvent);
				}
			}
		}

		/// <summary>
		/// One confirmation covers the whole selection, so each item is then removed without its
		/// own dialog. An empty selection returns before any dialog. A null argument makes Cast
		/// throw.
		/// </summary>
		public async void RemoveTriggersCommand(object elements)
		{
			var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<object>().ToArray();
			if (modelsCollection.Length == 0)
				return;

			var dialogModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
			if (!await _navigationService.Navigate(dialogModel, modelsCollection.Length))
				return;

			foreach (var smartHomeTrigger in modelsCollection)
				await RemoveTrigger(smartHomeTrigger, false);
		}

		private async System.Threading.Tasks.Task<bool> RemoveTrigger(object smartHomeTrigger, bool showRemoveDialog = true)
		{
			if (showRemoveDialog)
			{
				var dialogModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
				if (!await _navigationService.Navigate(dialogModel, 1))
					return false;
			}
			Triggers.Remove(smartHomeTrigger);
			return true;
		}

		/// <summary>
		/// A null result means the dialog was cancelled and Triggers is left as it was. Otherwise
		/// the whole list is replaced, grouped as smart-device, time, then monitoring triggers.
		/// </summary>
		public async void EditTriggersCommand()
		{
			var viewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeEditTriggersViewModel>();
			SmartHomeEditTriggersViewModelResult result = await _navigationService.Navigate<object[], SmartHomeEditTriggersViewModelResult>(viewModel, Triggers.ToArray());
			if (result == null)
				return;

			Triggers.Clear();

			foreach (var trigger in result.SmartDevicesTriggers)
				Triggers.Add(trigger);		

			foreach (var trigger in result.TimeTriggers)
				Triggers.Add(trigger);

			foreach (var monitoringEvent in result.MonitoringEventsTriggers)
				Triggers.Add(monitoringEvent);	
		}

		/// <summary>
		/// A Z-Wave action whose node has no smart device is still listed. The missing node is
		/// recorded on the rule instead.
		/// </summary>
		private void InitializeActions(SmartHomeRuleObservable rule)
		{
			foreach (JallanorAction action in rule.Actions)
			{
				var actionObservable = new SmartHomeActionObservable
				{
					Name = _smartHomeService.GetActionText(action),
					Action = action
				};

				if (action is JallanorActionZWave zWaveAction)
				{
					actionObservable.SmartDevice = _context.CpxObservableDevice?.SmartDevices.SingleOrDefault(e => e.Node == zWaveAction.Node);

					if (actionObservable.SmartDevice == null)
						SmartHomeHelper.AddRuleMissingDevice(rule, zWaveAction.Node);
				}

				Actions.Add(actionObservable);
			}
		}

		public async void AddActionCommand()
		{
			// The limit is the per-model action count of the current context, the same figure
			// shown in ActionsHeaderText.
			if (Actions.Count >= _context.CurrentContext.Counts.SmartHomeActionsPerModel)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.AllActionsAreOccupied)));
				return;
			}

			// The flag is cleared as soon as one device has at least one parameter or
			// advanced-option item. If none has any, including when there are no devices, the
			// command stops with a message.
			bool validSmartDevice = true;
			foreach (var smartDevice in _context.ObservableDevice.SmartDevices)
			{
				var smartDeviceViewModel = SmartHomeObservableFactory.GetViewModelFromObservableDevice(smartDevice as SmartDeviceObservable);
				if (smartDeviceViewModel.ParametersGroup.Items.Count + smartDeviceViewModel.AdvancedOptionsGroup.Items.Count > 0)
				{
					validSmartDevice = false;
					break;
				}
			}

			if (validSmartDevice)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.NoValidSmartDevices)));
				return;
			}


			var viewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeAddActionViewModel>();
			var action = await _navigationService.Navigate<ISmartHomeActionsHolder, SmartHomeActionObservable>(viewModel, this);
			if (action != null)
				Actions.Add(action);

			// Runs whether the dialog returned an action or not.
			viewModel.ViewDestroy(true);
		}

		public async void RemoveActionsCommand(object elements)
		{
			// Cast throws InvalidCastException if the selection holds anything but
			// SmartHomeActionObservable.
			var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<SmartHomeActionObservable>().ToArray();
			if (modelsCollection.Length == 0)
				return;

			var dialogModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
			if (!await _navigationService.Navigate(dialogModel, modelsCollection.Length))
				return;

			foreach (var smartHomeSceneAction in modelsCollection)
				await RemoveAction(smartHomeSceneAction, false);
		}

		private async System.Threading.Tasks.Task<bool> RemoveAction(SmartHomeActionObservable smartHomeSceneAction, bool showRemoveDialog = true)
		{
			if (showRemoveDialog)
			{
				var dialogModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
				if (!await _navigationService.Navigate(dialogModel, 1))
					return false;
			}
			Actions.Remove(smartHomeSceneAction);
			return true;
		}

		/// <summary>
		/// Only the first selected action is edited. The result replaces it at the same index, so
		/// the order is kept.
		/// </summary>
		public async void EditActionCommand(object elements)
		{
			var models = ((System.Collections.IEnumerable)elements).Cast<SmartHomeActionObservable>().ToArray();
			if (models.Length == 0)
				return;

			var element = models.First();
			SmartDeviceViewModel smartDeviceViewModel = SmartHomeObservableFactory.GetViewModelFromObservableDevice(element.SmartDevice as SmartDeviceObservable);

			var viewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeAddActionSelectPropertiesViewModel>();
			viewModel.Initialize(element, false);
			SmartHomeActionObservable newElement = await _navigationService.Navigate<SmartDeviceViewModel, SmartHomeActionObservable>(viewModel, smartDeviceViewModel);
			if (newElement != null)
			{
				int index = Actions.IndexOf(element);
				// If the element left Actions while the dialog was open, IndexOf returns -1 and
				// this indexer throws ArgumentOutOfRangeException.
				Actions[index] = newElement;
			}	
		}

		/// <summary>
		/// Builds the rule sent to the device. Actions and Triggers are copied into lists when
		/// this method runs, so later changes to them do not alter the result.
		/// </summary>
		private JallanorRule ToJallanorRule()
		{
			IEnumerable<JallanorAction> jallanorActions = Actions.Select(a => a.Action).ToList();
			IEnumerable<JallanorEvent> jallanorEvents = Triggers.Select(t =>
			{
				if (t is JallanorEvent jallanorEvent)
					return jallanorEvent;

				if (t is SmartHomeTriggerObservable smartDeviceTrigger)
					return smartDeviceTrigger.ZwEvent;

				// Time triggers hold no TimeEvent of their own, so a new one named MINUTE_TICK is
				// built from the trigger's days and time.
				if (t is SmartHomeTimeTriggerObservable timeTrigger)
				{
					var newEvent = new TimeEvent
					{
						Name = "MINUTE_TICK",
						DaysOfWeek = timeTrigger.DaysOfWeek,
						Time = timeTrigger.Time
					};

					return newEvent;
				}
				// A trigger of any other type becomes a null entry in Events.
				return null;
			}).ToList();

			return new JallanorRule { Name = Rule.Name, Actions = jallanorActions, Events = jallanorEvents };
		}

		/// <summary>
		/// Adds the rule to the observable smart-home configuration. It is added to the device's
		/// own configuration only when the device is an ICpxDevice.
		/// </summary>
		public void UpdateContext(Application.Core.Domain.Device.IDevice device, bool validates = true)
		{
			JallanorRule rule = ToJallanorRule();
			_context.CpxObservableDevice.SmartHomeConfiguration.Rules.Add(SmartHomeRuleFactory.Get(rule));
			
			if (device is Application.Core.Domain.Device.CpxDevice.ICpxDevice cpxDevice)
				cpxDevice.SmartHomeConfiguration.Rules.Add(rule);
		}

		#endregion
	}
}
