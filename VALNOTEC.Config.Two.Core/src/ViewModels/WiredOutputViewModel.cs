/*
 * Backs the editing screen for one wired output. Initialize copies an observable output into
 * list-item models for name, number, type, duration and emergency buttons, and the change actions
 * on those items write edits straight back to the observable. The counter _noActions blocks
 * RefreshOutputParams while values are loaded or the duration list is rebuilt. ViewAppearing
 * rebuilds the number and duration choices from the current device. UpdateContext writes the
 * output into memory-map parameters indexed by its Id, records a section for each setting, and
 * adds a factory-built output to the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models.ListModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Services;
using VALNOTEC.Config.Two.Core.SupportedProperties;
using VALNOTEC.Config.Two.Resources;
using Application.Core.Domain.Device;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// Edits a single wired output, with partitions handled by the base class and ordering,
	/// grouping, search and context writing exposed through the implemented interfaces.
	/// </summary>
	public partial class WiredOutputViewModel : DeviceWithPartitionsViewModel,
		IOrderedViewModel<uint>,
		IGroupedModel,
		IInitializableViewModel<CpxWiredOutputObservable>,
		ISmartRuleConnector<IOutput>,
		ISearchViewModel,
		IContextUpdater
	{
		private GroupListItemModel _generalOptionsGroup;
		
		private GroupListItemModel _emergencyButtonsGroup;
		private bool _emergencyButtonsGroupIsVisible;
		
		private CpxWiredOutputObservable _output;
		
		private readonly TextListItemModel _name;
		
		private readonly ComboBoxListItemModel _outputNumber;
		
		private readonly ComboBoxListItemModel _type;

		private readonly ComboBoxTimeItemModel _remoteReactionTime;
		private readonly ComboBoxTimeItemModel _reactionTime;

		private readonly CheckableWithIconListItemModel _isEmergencyButtonFire;
		private readonly CheckableWithIconListItemModel _isEmergencyButtonHelp;
		private readonly CheckableWithIconListItemModel _isEmergencyButtonPanic;

		private readonly IMemoryMapService _memoryMapService;

		/// <summary>
		/// Nesting counter. RefreshOutputParams does nothing unless it is zero, and every method
		/// that raises it lowers it again before returning.
		/// </summary>
		private int _noActions;
		
		/// <summary>
		/// Partition state lives on the output itself, so base-class partition editing changes
		/// Output directly.
		/// </summary>
		public override IDictionary<short, bool> Partitions => Output.Partitions;

		public override IList<ListItemPartitionModel> PartitionsInfo
		{
			get => Output.PartitionInfo;
			set => Output.PartitionInfo = value;
		}

		public GroupListItemModel GeneralOptionsGroup
		{
			get => _generalOptionsGroup;
			set => SetProperty(ref _generalOptionsGroup, value);
		}

		public GroupListItemModel EmergencyButtonsGroup
		{
			get => _emergencyButtonsGroup;
			set => SetProperty(ref _emergencyButtonsGroup, value);
		}
		
		public bool EmergencyButtonsGroupIsVisible
		{
			get => _emergencyButtonsGroupIsVisible;
			set => SetProperty(ref _emergencyButtonsGroupIsVisible, value);
		}

		public CpxWiredOutputObservable Output
		{
			get => _output;
			set => SetProperty(ref _output, value);
		}

		/// <summary>
		/// Id is zero-based, while the number combo shows Id + 1.
		/// </summary>
		public uint OrderKey => Output.Id;

		public ModelGroup Group
		{
			get;
			set;
		}

		/// <summary>
		/// Raised only when the output number actually changes, so the containing list can re-sort
		/// by OrderKey.
		/// </summary>
		public event Action Reorder;

		/// <summary>
		/// The first entry is a placeholder that UpdateOutputDurationList swaps for the
		/// type-specific ALWAYS element. The list is built from whatever type _type has selected at
		/// call time.
		/// </summary>
		private IList<object> GetDurationItems()
		{
			var items = new List<object>
			{
				TimeElement.ALWAYS_00,
				TimeElement._1s,
				TimeElement._3s,
				TimeElement._4s,
				TimeElement._5s,
				TimeElement._6s,
				TimeElement._7s,
				TimeElement._8s,
				TimeElement._9s,
				TimeElement._10s,
				TimeElement._15s,
				TimeElement._30s,
				TimeElement._1m,
				TimeElement._5m,
				TimeElement._10m,
				TimeElement._30m,
				TimeElement.UNTIL_RESET
			};
			// For example, with alarm memory supported and type EXRule, _20s is appended after
			// UNTIL_RESET, giving 18 entries instead of 17.
			if (Support.AlarmMemory && _type.SelectedItem is OutputType type &&
				(type == OutputType.Alarm || type == OutputType.EXRule))
			{
				items.Add(TimeElement._20s);
			}

			return items;
		}

		public DeviceSupportedProperties Support { get; set; }

		public override string Title
		{
			get => Output.DisplayNameWithNumber;
			// Assignments are ignored, and the title is always derived from the output.
			set { }
		}

		public IOutput Connector => Output;
		
		/// <summary>
		/// Reads the combo selection, not Output.Type, so it reflects the user's choice before it
		/// is written back.
		/// </summary>
		private bool IsRemote => (OutputType) _type.SelectedItemObservable == OutputType.Remote;

		private bool IsUnused => (OutputType) _type.SelectedItemObservable == OutputType.Unused;

		protected override void PartitionsChanged(PartitionsChangedMessage obj)
		{
			base.PartitionsChanged(obj);
			// Rewrites the partition bits and sections into the current context as soon as
			// partitions change.
			UpdatePartitionContext(_context.CurrentContext, Output.Id);
		}

		public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
		{
			SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText,
				Output.DisplayName, this);
			SearchAssistant.AddGroup(sender, _partitionsGroup, searchedElementGroup, message.SearchText,
				Output.DisplayName, this);
		}

		/// <summary>
		/// A null output returns without touching any state. Support is assigned first because
		/// GetDurationItems and InitializeEmergencyButtons read it.
		/// </summary>
		public void Initialize(CpxWiredOutputObservable output)
		{
			if (output is null)
			{
				return;
			}

			Support = _context.CurrentContext.Properties.Support;
			Output = output;
			_name.Value = output.Name;
			_name.Hint = output.DisplayName;
			// While the counter is raised, selections made during loading cannot recompute
			// Output.IsBistable or Duration from half-loaded values.
			_noActions++;
			_reactionTime.ComboBoxItems = GetDurationItems();
			// If no item matches the output's type, the selection becomes null. SingleOrDefault
			// throws if more than one item matches.
			_type.SelectedItem = _type.ComboBoxItems.SingleOrDefault(e => (OutputType)e == output.Type);
			LoadOutputDurationWith(output.Duration);
			InitializeEmergencyButtons(output);
			_noActions--;
			// Runs once with the counter back at zero, so visibility, duration and the bistable
			// flag are derived from the fully loaded state.
			RefreshPartitions();
			RefreshOutputParams();
		}

		/// <summary>
		/// When the panel supports wireless sirens without zones, moves this item into the Output
		/// group and gives it that group's title.
		/// </summary>
		private void CheckIfDoesntContainZoneNumber()
		{
			if (_context.CurrentContext.Properties.Support.WirelessSirenWithoutZones)
			{
				Group.GroupId = (long) GroupType.Output;
				Group.GroupTitle = Functions.EnumDescriptionToString(GroupType.Output);
			}
		}
		
		/// <summary>
		/// Checked states come from the output, and icon names depend only on the KP32 support
		/// flag.
		/// </summary>
		private void InitializeEmergencyButtons(CpxWiredOutputObservable output)
		{
			_isEmergencyButtonFire.Checked = output.IsEmergencyButtonFire;
			_isEmergencyButtonFire.IconResourceName = Support.KP32 ? "KP32FireButton" : "KPFireButton";

			_isEmergencyButtonHelp.Checked = output.IsEmergencyButtonHelp;
			_isEmergencyButtonHelp.IconResourceName = Support.KP32 ? "KP32HelpButton" : "KPHelpButton";

			_isEmergencyButtonPanic.Checked = output.IsEmergencyButtonPanic;
			_isEmergencyButtonPanic.IconResourceName = Support.KP32 ? "KP32PanicButton" : "KPPanicButton";
		}

		public override void ViewAppearing()
		{
			RefreshPartitions();
			UpdateOutputNumberList();
			// Refills the list only when it is empty, so an existing list and its selection are
			// left alone.
			if (_reactionTime.ComboBoxItems.Count == 0)
			{
				_reactionTime.ComboBoxItems = GetDurationItems();
			}

			UpdateOutputDurationList();
		}
		
		/// <summary>
		/// duration is in seconds. For example, duration 0 on a non-bistable output preselects _1s
		/// on both pickers and then loads 0 seconds into them. A bistable output selects its type's
		/// ALWAYS element and leaves the remote picker unchanged.
		/// </summary>
		private void LoadOutputDurationWith(uint duration)
		{
			if (duration == 0 && !Output.IsBistable)
			{
				_reactionTime.SelectedItem = TimeElement._1s;
				_remoteReactionTime.SelectedItem = TimeElement._1s;
			}

			if (Output.IsBistable)
			{
				_reactionTime.SelectedItem = GetAlwaysElementValue();
			}
			else
			{
				_reactionTime.LoadValueFrom(TimeValue.TimeType.Seconds, duration);
				_remoteReactionTime.LoadValueFrom(TimeValue.TimeType.Seconds, duration);
			}
		}
		
		/// <summary>
		/// Keeps the first duration entry equal to the ALWAYS element for the current type. The
		/// previous selection and custom value are captured first, because replacing ComboBoxItems
		/// and clearing SelectedItem discards them.
		/// </summary>
		private void UpdateOutputDurationList()
		{
			var hadAlwaysSelected = Enum.GetName(typeof(TimeElement), (TimeElement) _reactionTime.SelectedItem)
				.StartsWith("ALWAYS");
			var customDuration = _reactionTime.CustomValue;
			var isPrevValueCustom = _reactionTime.CustomValue != null;
			var prevValue = _reactionTime.SelectedItem;
			var minValue = GetAlwaysElementValue();
			
			var durationTimeElement = (TimeElement) _reactionTime.ComboBoxItems.First();
			_noActions++;
			
			// refresh
			if (durationTimeElement != minValue)
			{
				// A copy is taken so the list can be emptied, the selection cleared, and the new
				// array assigned, which makes the picker reload with the new first entry.
				var durationItems = _reactionTime.ComboBoxItems.ToArray();
				durationItems[0] = GetAlwaysElementValue();
				_reactionTime.ComboBoxItems[0] = GetAlwaysElementValue();
				_reactionTime.ComboBoxItems = _reactionTime.ComboBoxItems;
				_reactionTime.ComboBoxItems = new List<object>();
				_reactionTime.SelectedItem = null;
				_reactionTime.ComboBoxItems = durationItems;
				if (!isPrevValueCustom)
				{
					// If an ALWAYS entry was selected, the new one stays selected. For example,
					// switching from Alarm to Screamer moves the selection from ALWAYS_01 to
					// ALWAYS_03. Otherwise the previous item or custom value is restored.
					_reactionTime.SelectedItem = hadAlwaysSelected ? _reactionTime.ComboBoxItems.First() : prevValue;
				}
				else
				{
					_reactionTime.CustomValue = customDuration;
				}
			}

			_noActions--;
		}
		
		/// <summary>
		/// Maps each output type to its own ALWAYS element. No selection, or any type not listed,
		/// such as Remote or Unused, gives ALWAYS_00.
		/// </summary>
		private TimeElement GetAlwaysElementValue()
		{
			if (!(_type.SelectedItem is OutputType type))
			{
				return TimeElement.ALWAYS_00;
			}

			switch (type)
			{
				case OutputType.Alarm:
					return TimeElement.ALWAYS_01;
				case OutputType.InternalSiren:
					return TimeElement.ALWAYS_02;
				case OutputType.Screamer:
					return TimeElement.ALWAYS_03;
				case OutputType.FireRelay:
					return TimeElement.ALWAYS_05;
				case OutputType.Turret:
					return TimeElement.ALWAYS_06;
				case OutputType.EXRule:
					return TimeElement.ALWAYS_07;
				default:
					return TimeElement.ALWAYS_00;
			}
		}

		/// <summary>
		/// The order of Items sets the display order within each group.
		/// </summary>
		private void InitializeGroups()
		{
			GeneralOptionsGroup.Items = new List<ListItemModel>
			{
				_name,
				_outputNumber,
				_type,
				_reactionTime,
				_remoteReactionTime
			};

			EmergencyButtonsGroup.Items = new List<ListItemModel>
			{
				_isEmergencyButtonFire,
				_isEmergencyButtonHelp,
				_isEmergencyButtonPanic
			};

			InitializePartitions();
		}
		
		/// <summary>
		/// Links the list-item models to the output. Name edits are copied at once, and type and
		/// duration changes recompute the derived parameters.
		/// </summary>
		private void AddActions()
		{
			_name.ChangeStateAction = () =>
			{
				Output.Name = _name.Value;
			};

			_type.ChangeStateAction = () =>
			{
				if (!(_type.SelectedItemObservable is OutputType))
				{
					return;
				}

				// Unused and Remote outputs hide partitions and emergency buttons. Emergency
				// buttons also require panel support.
				PartitionGroupIsVisible = !IsUnused && !IsRemote;
				EmergencyButtonsGroupIsVisible = Support.EmergencyButtons && !IsUnused && !IsRemote;
				// Output.Type must be set before RefreshOutputParams and UpdateOutputDurationList
				// run, because both read the type.
				Output.Type = (OutputType) _type.SelectedItem;
				RefreshOutputParams();
				UpdateOutputDurationList();
			};

			_reactionTime.ChangeStateAction = RefreshOutputParams;
		}
		
		/// <summary>
		/// The combo shows one-based numbers. For example, selecting 3 gives Id 2. An empty list or
		/// no selection leaves the Id unchanged.
		/// </summary>
		private void UpdateOutputNumber()
		{
			if (_outputNumber.ComboBoxItems.Count == 0 || _outputNumber.SelectedItemObservable == null)
			{
				return;
			}
			var newId = (short) ((int) _outputNumber.SelectedItemObservable - 1);
			if (Output.Id != newId)
			{
				Output.Id = (ushort) newId;
				_name.Hint = Output.DisplayName;
				Reorder?.Invoke();
			}
		}
		
		/// <summary>
		/// Offers the numbers 1 to count whose zero-based index is used neither by another wired
		/// output nor by a smart device's LineOut, plus this output's own number. For example, with
		/// count 4, another output at Id 1, a smart device at LineOut 3 and own Id 0, the list is
		/// [1, 3].
		/// </summary>
		private void UpdateOutputNumberList()
		{
			var count = _context.ObservableDevice.Counts.WiredOutputs;
			var outputNumbers = new List<object>(count);

			for (var i = 0; i < count; i++)
			{
				if (!_context.ObservableDevice.WiredOutputs.Any(el => el.Id == i) &&
					!_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceOutput>().Any(el => el.LineOut == i) ||
					Output.Id == i)
				{
					outputNumbers.Add(i + 1);
				}
			}

			// The handler is detached while the items are replaced so the swap cannot write a
			// stray Id. It is reattached before the current number is reselected.
			_outputNumber.ChangeStateAction -= UpdateOutputNumber;
			_outputNumber.ComboBoxItems = outputNumbers;
			_outputNumber.ChangeStateAction += UpdateOutputNumber;
			_outputNumber.SelectedItem = _outputNumber.ComboBoxItems.FirstOrDefault(o => (int)o == Output.Id + 1);
		}
		
		/// <summary>
		/// Derives IsBistable from whether the selected duration is an ALWAYS entry. Duration is
		/// taken from the remote picker for Remote outputs and from the local picker otherwise. The
		/// reaction picker is hidden for Unused, Remote and Empty types.
		/// </summary>
		private void RefreshOutputParams()
		{
			if (_noActions == 0)
			{
				_noActions++;
				var hasDurationIndefinitely = Enum.GetName(typeof(TimeElement), (TimeElement) _reactionTime.SelectedItem)
					.StartsWith("ALWAYS");
				Output.IsBistable = hasDurationIndefinitely;
				var currentType = (OutputType)_type.SelectedItemObservable;
				_reactionTime.IsVisible = !IsUnused && !IsRemote && currentType != OutputType.Empty;
				_remoteReactionTime.IsVisible = IsRemote;
				Output.Duration = IsRemote
					? (uint) _remoteReactionTime.SelectedValueObservableInCustomValueType.Value
					: (uint) _reactionTime.SelectedValueObservableInCustomValueType.Value;
				
				// Called with the counter raised, so selection changes during the list rebuild
				// cannot re-enter this method.
				UpdateOutputDurationList();
				_noActions--;
				// Help and Panic buttons are hidden for bistable outputs, while the Fire button
				// stays visible.
				_isEmergencyButtonHelp.IsVisible = !Output.IsBistable;
				_isEmergencyButtonPanic.IsVisible = !Output.IsBistable;
			}
		}
		
		/// <summary>
		/// Closing happens only when the message handler invokes the supplied callback.
		/// </summary>
		public void Remove()
		{
			_messenger.Publish(new RemoveDeviceMessage(this, this, async () =>
			{
				await CloseCommand();
			}));

		}

		/// <summary>
		/// SnapLSections is cleared first so the sections are rebuilt from scratch on each call.
		/// Each setting follows the same steps: read the parameter at Id, change it, write it back,
		/// then record a section with the written value.
		/// </summary>
		public void UpdateContext(IDevice device, bool validates = true)
		{
			var id = Output.Id;

			Output.SnapLSections.Clear();

			Output.AddOrUpdateSection(new SectionValue(SectionType.TWOWAY_VERSION, 2000 + id));
			
			Output.AddOrUpdateSection(new SectionValue(SectionType.WIRELESS_LINK_LIST, 1, (int) id + 1));
			
			var en = _memoryMapService.GetParam<CpxOutputOptions>(device.Config, id);
			en.IsDisabled = false;
			_memoryMapService.SetParam(device.Config, en);
			// UpdatePartitionContext then reads the options again, sets the partition bits and
			// records LINE_OUT_PARTITIONS once more.
			Output.AddOrUpdateSection(new SectionValue(SectionType.LINE_OUT_PARTITIONS, en.Value));		
			
			UpdatePartitionContext(device, id);

			var name = _memoryMapService.GetParam<CpxOutputName>(device.Config, id);
			name.Value = _name.Value;
			_memoryMapService.SetParam(device.Config, name);
			Output.AddOrUpdateSection(new SectionValue(SectionType.OUTPUT_NAME, name.Value));

			var duration = _memoryMapService.GetParam<CpxOutputDuration>(device.Config, id);
			var reactionTimeValue = IsRemote ? _remoteReactionTime.SelectedValueInCustomValueType.Value : _reactionTime.SelectedValueInCustomValueType.Value;
			// Seconds are converted to tens of milliseconds, so 5 s is stored as 500.
			duration.Value = (uint)Converters.SecondsToTenMiliseconds(reactionTimeValue);
			_memoryMapService.SetParam(device.Config, duration);
			Output.AddOrUpdateSection(new SectionValue(SectionType.OUTPUT_DURATION, duration.Value));	
			
			var type = _memoryMapService.GetParam<CpxOutputType>(device.Config, id);
			// A negative type value is clamped to 0 before it is narrowed to a byte.
			type.Value = (byte)((int) _type.SelectedItemObservable < 0 ? 0 : (int) _type.SelectedItemObservable);
			_memoryMapService.SetParam(device.Config, type);
			Output.AddOrUpdateSection(new SectionValue(SectionType.OUTPUT_TYPE, type.Value));
			
			if (Support.EmergencyButtons)
			{
				// Each emergency-button parameter is read without an index. SetButton changes only
				// this output's entry at id.
				var emergencyButtonsFire = _memoryMapService.GetParam<CpxEmergencyButtonFire>(device.Config);
				emergencyButtonsFire.SetButton(id, _isEmergencyButtonFire.Checked);
				_memoryMapService.SetParam(device.Config, emergencyButtonsFire);

				var emergencyButtonsHelp = _memoryMapService.GetParam<CpxEmergencyButtonHelp>(device.Config);
				emergencyButtonsHelp.SetButton(id, _isEmergencyButtonHelp.Checked);
				_memoryMapService.SetParam(device.Config, emergencyButtonsHelp);

				var emergencyButtonsPanic = _memoryMapService.GetParam<CpxEmergencyButtonPanic>(device.Config);
				emergencyButtonsPanic.SetButton(id, _isEmergencyButtonPanic.Checked);
				_memoryMapService.SetParam(device.Config, emergencyButtonsPanic);
			}

			// The device receives a factory-built output that carries the sections assembled
			// above.
			var wiredOutput = OutputFactory.GetCpxWiredOutput(Output);
			wiredOutput.SnapLSections = Output.SnapLSections;
			device.WiredOutputs.Add(wiredOutput);
		}

		/// <summary>
		/// Sets one bit for each partition index from 0 to Counts.Partitions - 1. Indices missing
		/// from Output.Partitions count as not selected. Records both the options value and a mask
		/// built from the same dictionary.
		/// </summary>
		private void UpdatePartitionContext(IDevice device, int id)
		{
			var options = _memoryMapService.GetParam<CpxOutputOptions>(device.Config, id);
			for (short i = 0; i < device.Counts.Partitions; i++)
			{
				var state = Output.Partitions.ContainsKey(i) && Output.Partitions[i];
				options.SetPartition(i, state);
			}
			_memoryMapService.SetParam(device.Config, options);
			//add or update output section LINE_OUT_PARTITIONS
			Output.AddOrUpdateSection(new SectionValue(SectionType.LINE_OUT_PARTITIONS, options.Value));
			//add or update output section OUTPUT_PARTITIONS
			Output.AddOrUpdateSection(new SectionValue(SectionType.OUTPUT_PARTITIONS,
				Functions.GetPartitionsMask(Output.Partitions)));
		}
	}
}
