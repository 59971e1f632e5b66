using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.Transmitter;
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.Monitoring.MonitoringEvent.Transmitter;
using Application.Core.Domain.Sms;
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
using Application.Core.Utils;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// SMS settings screen for a transmitter. It loads from the current configuration in Initialize
	/// and writes back in UpdateContext, and list entries are tied to one another by 1-based
	/// message indices and positions in the lists.
	/// </summary>
	public partial class SmsSettingsTransmitterViewModel : BaseViewModel, IContextUpdater
	{
		#region ===================================================  Наборы досок настроек  ===================================================

		#region Поля

		private GroupListItemModel _optionsGroup;
		private readonly ComboBoxListItemModel _restrictionKind;

		private GroupListItemModel _statusMessagesGroup;

		private GroupListItemModel _validityPeriodGroup;
		private readonly ComboBoxListItemModel _testsSentToServerPeriodically;
		private readonly ComboBoxListItemModel _eventsSentToServerPeriod;
		private readonly ComboBoxListItemModel _eventsSentToUserPeriod;
		private readonly ComboBoxListItemModel _answersForSMSCommandsPeriod;

		private GroupListItemModel _limitsGroup;
		private readonly CheckableListItemModel _isLimits;
		private readonly CheckableListItemModel _isCyclicTestsSendToServer;
		private readonly CheckableListItemModel _isEventsSentToServer;
		private readonly CheckableListItemModel _isEventsSentToUser;
		private readonly CheckableListItemModel _isAnswersForSMSCommands;
		private readonly SliderListItemModel _maxQuantity;
		private readonly ComboBoxTimeItemModel _counterReset;

		#endregion

		#region Свойства

		public GroupListItemModel OptionsGroup
		{
			get => _optionsGroup;
			set => SetProperty(ref _optionsGroup, value);
		}

		public GroupListItemModel StatusMessagesGroup
		{
			get => _statusMessagesGroup;
			set => SetProperty(ref _statusMessagesGroup, value);
		}

		public GroupListItemModel ValidityPeriodGroup
		{
			get => _validityPeriodGroup;
			set => SetProperty(ref _validityPeriodGroup, value);
		}

		public GroupListItemModel LimitsGroup
		{
			get => _limitsGroup;
			set => SetProperty(ref _limitsGroup, value);
		}

		#endregion

		#endregion

		#region ===================================================  Управление списками  ===================================================

		#region Поля

		private bool _isInstallerMode;

		private ObservableCollection<AuthorizedPhoneNumberModel> _authorizedPhoneNumbers;
		private ObservableCollection<SmsForwardModel> _smsForwards;
		private int _selectedIndexSmsForward;
		private int _selectedIndexAuthorizedNumber;
		private ObservableCollection<SmsCustomMessageModel> _smsMessagesCustom;
		private int _selectedIndexSmsMessage;
		private ObservableCollection<TransmitterSmsNotificationModel> _smsNotifications;
		private int _selectedIndexSmsNotification;
		private readonly List<ComboBoxListItemModel> _comboBoxesWithActions;
		private MonitoringHelper _monitoringHelper;

		private readonly IMemoryMapService _memoryMapService;
		private readonly IDataContext _context;

		#endregion

		#region Свойства

		#region Общие для списков

		public bool IsInstallerMode
		{
			get => _isInstallerMode;
			set => SetProperty(ref _isInstallerMode, value);
		}

		public bool AddedItem { get; set; }
		public bool RemovedItem { get; set; }

		public int SavedIndex { get; set; }

		#endregion

		#region Заголовки списков

		public bool IsMultiList { get; set; }

		public override string Title => Resource.SmsSettings;

		public double AuthorizedListHeight
		{
			get
			{
				// 0 collapses the authorized list when it is not in use. NaN leaves the height
				// unset so the list sizes itself.
				if ((RestrictionKind)_restrictionKind.SelectedItem != RestrictionKind.OnlyAcceptFromAuthorized)
					return 0;
				return double.NaN;
			}
		}

		public bool IsAuthorizedPhoneNumbers => (RestrictionKind)_restrictionKind.SelectedItem == RestrictionKind.OnlyAcceptFromAuthorized;

		public string SmsForwardHeaderText => $"{Resource.SmsForwarding}  {SmsForwards.Count}/{_context.ObservableDevice.Counts.SmsForwards}";
		public string AuthorizedPhoneNumbersHeaderText => $"{Resource.AcceptSMSCommandsFromNumbersBelow}  {AuthorizedPhoneNumbers.Count}/{_context.ObservableDevice.Counts.AuthorizedSmsPhoneNumbers}";
		public string SmsMessagesCustomHeaderText => $"{Resource.CustomSmsMessages}  ({Resource.TotalLength} {SmsMessagesTotalLength}/{_context.ObservableDevice.Counts.SmsMessagesTotal})";
		public string SmsStatusCustomHeaderText => $"{Resource.Status}  ({Resource.TotalLength} {GetStatusTotalLength()}/{_context.ObservableDevice.Counts.SmsStatusMessagesTotal})";

		/// <summary>
		/// Length is measured in UTF-8 bytes, not characters. "Alarm" counts 5, and each Cyrillic
		/// letter counts 2.
		/// </summary>
		private int SmsMessagesTotalLength => SmsMessagesCustom.Sum(m => System.Text.Encoding.UTF8.GetBytes(m.Message).Length);

		#endregion

		#region Sms forwarding

		public ObservableCollection<SmsForwardModel> SmsForwards
		{
			get => _smsForwards;
			set => SetProperty(ref _smsForwards, value);
		}

		public int SelectedIndexSmsForward
		{
			// Selecting an item here clears the selection in the other three lists, so only one
			// list has a selection at a time. Setting -1 does not cascade, because only values >=
			// 0 clear the others.
			get => _selectedIndexSmsForward;
			set
			{
				SavedIndex = value;
				if (value >= 0)
				{
					SelectedIndexAuthorizedNumber = -1;
					SelectedIndexSmsMessage = -1;
					SelectedIndexSmsNotification = -1;
				}

				SetProperty(ref _selectedIndexSmsForward, value);
			}
		}

		#endregion

		#region Authorized Phone numbers

		#region Lists

		public ObservableCollection<AuthorizedPhoneNumberModel> AuthorizedPhoneNumbers
		{
			get => _authorizedPhoneNumbers;
			set => SetProperty(ref _authorizedPhoneNumbers, value);
		}

		public int SelectedIndexAuthorizedNumber
		{
			get => _selectedIndexAuthorizedNumber;
			set
			{
				SavedIndex = value;
				if (value >= 0)
				{
					SelectedIndexSmsForward = -1;
					SelectedIndexSmsMessage = -1;
					SelectedIndexSmsNotification = -1;
				}

				SetProperty(ref _selectedIndexAuthorizedNumber, value);
			}
		}

		#endregion

		#endregion

		#region Permitted SMS Messages

		#region Lists

		public ObservableCollection<SmsCustomMessageModel> SmsMessagesCustom
		{
			get => _smsMessagesCustom;
			set => SetProperty(ref _smsMessagesCustom, value);
		}

		public int SelectedIndexSmsMessage
		{
			get => _selectedIndexSmsMessage;
			set
			{
				SavedIndex = value;
				if (value >= 0)
				{
					SelectedIndexAuthorizedNumber = -1;
					SelectedIndexSmsForward = -1;
					SelectedIndexSmsNotification = -1;
				}

				SetProperty(ref _selectedIndexSmsMessage, value);
			}
		}

		#endregion

		#endregion

		#region Sms Notifications

		#region Lists

		public ObservableCollection<TransmitterSmsNotificationModel> SmsNotifications
		{
			get => _smsNotifications;
			set => SetProperty(ref _smsNotifications, value);
		}

		public string SmsNotificationsHeaderText => $"{Resource.SmsNotifications}  {SmsNotifications.Count}/{_context.ObservableDevice.Counts.SmsNotifications}";

		public int SelectedIndexSmsNotification
		{
			get => _selectedIndexSmsNotification;
			set
			{
				SavedIndex = value;
				if (value >= 0)
				{
					SelectedIndexAuthorizedNumber = -1;
					SelectedIndexSmsForward = -1;
					SelectedIndexSmsMessage = -1;
				}

				SetProperty(ref _selectedIndexSmsNotification, value);
			}
		}

		#endregion

		#endregion

		#endregion

		#endregion

		#region ===================================================  Действия при изменении данных  ===================================================

		/// <summary>
		/// When true, status combo changes skip the total-length check. It is set only while a
		/// custom message edit rebuilds the combos.
		/// </summary>
		private bool noCombosChangeAction;

		/// <summary>
		/// Добавление различных действий, необходимых при работе с пакетом экранов
		/// </summary>
		private void AddActions()
		{
			// Assigned with =, not +=, so calling it on every configuration load does not stack
			// handlers.
			_restrictionKind.ChangeStateAction = () =>
			{
				RaisePropertyChanged(() => AuthorizedListHeight);
				RaisePropertyChanged(() => IsAuthorizedPhoneNumbers);
			};
		}

		#endregion

		#region ===================================================  Инициализция данными  ===================================================

		private void InitializeGroups()
		{
			OptionsGroup.Items = new List<ListItemModel>
			{
				_restrictionKind
			};

			ValidityPeriodGroup.Items = new List<ListItemModel>
			{
				_testsSentToServerPeriodically,
				_eventsSentToServerPeriod,
				_eventsSentToUserPeriod,
				_answersForSMSCommandsPeriod
			};

			_isLimits.Items = new List<ListItemModel>
			{
				_maxQuantity, _counterReset,
				_isCyclicTestsSendToServer,	_isEventsSentToServer, _isEventsSentToUser, _isAnswersForSMSCommands
			};

			LimitsGroup.Items = new List<ListItemModel>
			{
				_isLimits
			};

		}

		private void InitializeCollections()
		{
			SmsForwards = new ObservableCollection<SmsForwardModel>();
			// The header texts show Count against the device capacity, so they are raised on every
			// add or remove.
			SmsForwards.CollectionChanged += (sender, args) =>
			{
				RaisePropertyChanged(() => SmsForwards);
				RaisePropertyChanged(() => SmsForwardHeaderText);
			};

			AuthorizedPhoneNumbers = new ObservableCollection<AuthorizedPhoneNumberModel>();
			AuthorizedPhoneNumbers.CollectionChanged += (sender, args) =>
			{
				RaisePropertyChanged(() => AuthorizedPhoneNumbers);
				RaisePropertyChanged(() => AuthorizedPhoneNumbersHeaderText);
			};

			SmsMessagesCustom = new ObservableCollection<SmsCustomMessageModel>();
			SmsMessagesCustom.CollectionChanged += (sender, args) =>
			{
				RaisePropertyChanged(() => SmsMessagesCustom);
				RaisePropertyChanged(() => SmsMessagesCustomHeaderText);
			};

			SmsNotifications = new ObservableCollection<TransmitterSmsNotificationModel>();
			SmsNotifications.CollectionChanged += (sender, args) =>
			{
				RaisePropertyChanged(() => SmsNotifications);
				RaisePropertyChanged(() => SmsNotificationsHeaderText);
			};

			// InitializeCustomMessages and InitializeSmsNotifications append without clearing.
			// They rely on the collections created here being new.
			StatusMessagesGroup.Items?.Clear();
		}

		#endregion

		#region ===================================================  Search  ===================================================

		private void Search(SearchMessage message)
		{
			SearchedElementsGroup optionsGroup = new SearchedElementsGroup { Header = Title };
			SearchAssistant.AddGroup(this, _optionsGroup, optionsGroup, message.SearchText);
			SearchAssistant.AddGroup(this, _validityPeriodGroup, optionsGroup, message.SearchText);
			SearchAssistant.AddGroup(this, _limitsGroup, optionsGroup, message.SearchText);
			SearchAssistant.AddGroup(this, _statusMessagesGroup, optionsGroup, message.SearchText);

			foreach (var model in SmsNotifications)
			{
				string searchMessage = string.Join(" -> ", SmsNotificationsHeaderText, model.ToSearchString());

				// The match is case-insensitive and runs on "header -> item", so header words also
				// match.
				if (searchMessage.ToLower().Contains(message.SearchText.ToLower()))
					optionsGroup.SearchedElements.Add(new SearchedElement { Item = model, Message = searchMessage, ViewModel = this });
			}

			foreach (var model in SmsForwards)
			{
				string searchMessage = string.Join(" -> ", SmsForwardHeaderText, model.ToSearchString());

				if (searchMessage.ToLower().Contains(message.SearchText.ToLower()))
					optionsGroup.SearchedElements.Add(new SearchedElement { Item = model, Message = searchMessage, ViewModel = this });
			}

			// Authorized numbers are searched only while that list is shown.
			if (IsAuthorizedPhoneNumbers)
				foreach (var model in AuthorizedPhoneNumbers)
				{
					string searchMessage = string.Join(" -> ", AuthorizedPhoneNumbersHeaderText, model.ToSearchString());

					if (searchMessage.ToLower().Contains(message.SearchText.ToLower()))
						optionsGroup.SearchedElements.Add(new SearchedElement { Item = model, Message = searchMessage, ViewModel = this });
				}

			foreach (var model in SmsMessagesCustom)
			{
				string searchMessage = string.Join(" -> ", SmsMessagesCustomHeaderText, model.ToSearchString());

				if (searchMessage.ToLower().Contains(message.SearchText.ToLower()))
					optionsGroup.SearchedElements.Add(new SearchedElement { Item = model, Message = searchMessage, ViewModel = this });
			}

			message.SearchElementsGroups.Add(optionsGroup);
		}

		#endregion

		#region ===================================================  Работа со списками  ===================================================

		public async void AddSmsForwardCommand()
		{
			if (SmsForwards.Count >= _context.ObservableDevice.Counts.SmsForwards)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.AllSmsForwardingsAreOccupied)));
				return;
			}

			var addDialog = Mvx.IoCProvider.IoCConstruct<AddSmsForwardDialogViewModel>();
			addDialog.Title = Resource.AddSmsForwarding;
			var smsForward = await _navigationService.Navigate<SmsForwardModel>(addDialog);

			// A null result means the dialog returned no model, and nothing is added.
			if (smsForward == null) return;

			SmsForwards.Add(smsForward);
			AddedItem = true;
			SelectedIndexSmsForward = SmsForwards.Count - 1;
		}

		public async void EditSmsForwardCommand(object element)
		{
			if (!(element is SmsForwardModel smsForward)) return;

			int editingItemIndex = SmsForwards.IndexOf(smsForward);

			var editDialog = Mvx.IoCProvider.IoCConstruct<AddSmsForwardDialogViewModel>();
			editDialog.Title = Resource.EditSmsForwarding;
			var newSmsForward =
				await _navigationService.Navigate<SmsForwardModel, SmsForwardModel>(editDialog, SmsForwards[editingItemIndex]);

			if (newSmsForward == null)
				return;

			// Fields are copied into the existing instance, so the list keeps the same object.
			SmsForwards[editingItemIndex].Recipient = newSmsForward.Recipient;
			SmsForwards[editingItemIndex].Sender = newSmsForward.Sender;
		}

		public async void RemoveSmsForwardAsyncCommand(object elements)
		{
			// elements must be an IEnumerable of SmsForwardModel, otherwise Cast throws while the
			// array is built.
			var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<SmsForwardModel>().ToArray();
			if (modelsCollection.Length > 0)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, modelsCollection.Length);

				if (!answer)
					return;

				foreach (SmsForwardModel removeModel in modelsCollection)
				{
					// One confirmation covers the whole batch, so the per-item dialog is turned
					// off.
					await RemoveSmsForwardCommand(removeModel, false);
				}
			}
		}

		public async Task<bool> RemoveSmsForwardCommand(SmsForwardModel smsForward, bool showRemoveDialog = true)
		{
			if (showRemoveDialog)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, 1);

				if (!answer) return false;
			}

			int selectedIndex = SmsForwards.IndexOf(smsForward);
			SmsForwards.Remove(smsForward);
			RemovedItem = true;

			if (SmsForwards.Count > 0)
			{
				// After a removal the same position now shows the next item. When the last item
				// was removed, the previous one is selected instead. For example, removing index 2
				// from 3 items selects 1.
				if (SmsForwards.Count == selectedIndex)
					selectedIndex--;

				SelectedIndexSmsForward = selectedIndex;
			}
			else
			{
				SelectedIndexSmsForward = -1;
			}

			return true;
		}

		public async void AddAuthorizedPhoneNumberCommand()
		{
			if (AuthorizedPhoneNumbers.Count >= _context.ObservableDevice.Counts.AuthorizedSmsPhoneNumbers)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.AllAuthorizedNumbersAreOccupied)));
				return;
			}

			var addDialog = Mvx.IoCProvider.IoCConstruct<AddAuthorizedNumberDialogViewModel>();
			addDialog.Title = Resource.AddAuthorizedPhoneNumber;
			var authorizedPhoneNumber = await _navigationService.Navigate<AuthorizedPhoneNumberModel>(addDialog);

			if (authorizedPhoneNumber == null) return;

			AuthorizedPhoneNumbers.Add(authorizedPhoneNumber);
			AddedItem = true;
			SelectedIndexAuthorizedNumber = AuthorizedPhoneNumbers.Count - 1;
		}

		public async void EditAuthorizedPhoneNumberCommand(object element)
		{
			if (!(element is AuthorizedPhoneNumberModel authorizedPhoneNumber)) return;

			int editingItemIndex = AuthorizedPhoneNumbers.IndexOf(authorizedPhoneNumber);

			var editDialog = Mvx.IoCProvider.IoCConstruct<AddAuthorizedNumberDialogViewModel>();
			editDialog.Title = Resource.EditAuthorizedPhoneNumber;
			var newAuthorizedPhoneNumber =
				await _navigationService.Navigate<AuthorizedPhoneNumberModel, AuthorizedPhoneNumberModel>(editDialog, AuthorizedPhoneNumbers[editingItemIndex]);

			if (newAuthorizedPhoneNumber == null)
				return;

			AuthorizedPhoneNumbers[editingItemIndex].PhoneNumber = newAuthorizedPhoneNumber.PhoneNumber;
		}

		public async void RemoveAuthorizedPhonesAsyncCommand(object elements)
		{
			var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<AuthorizedPhoneNumberModel>().ToArray();
			if (modelsCollection.Length > 0)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, modelsCollection.Length);

				if (!answer)
					return;

				foreach (AuthorizedPhoneNumberModel removeModel in modelsCollection)
				{
					await RemoveAuthorizedPhoneNumberCommand(removeModel, false);
				}
			}
		}

		public async Task<bool> RemoveAuthorizedPhoneNumberCommand(AuthorizedPhoneNumberModel phoneNumber, bool showRemoveDialog = true)
		{
			if (showRemoveDialog)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, 1);

				if (!answer) return false;
			}

			int selectedIndex = AuthorizedPhoneNumbers.IndexOf(phoneNumber);
			AuthorizedPhoneNumbers.Remove(phoneNumber);
			RemovedItem = true;

			if (AuthorizedPhoneNumbers.Count > 0)
			{
				if (AuthorizedPhoneNumbers.Count == selectedIndex)
					selectedIndex--;

				SelectedIndexAuthorizedNumber = selectedIndex;
			}
			else
			{
				SelectedIndexAuthorizedNumber = -1;
			}

			return true;
		}

		private int GetStatusTotalLength()
		{
			int totalLength = 0;

			foreach (ListItemModel listItemModel in StatusMessagesGroup.Items)
				totalLength += GetStatusTotalLength(listItemModel);

			return totalLength;
		}

		private int GetStatusTotalLength(ListItemModel item)
		{
			int totalLength = 0;

			foreach (ListItemModel listItemModel in item.Items)
			{
				// Nested expanders are summed recursively, so messages at any depth count toward
				// the total.
				if (listItemModel is GroupExpanderListItemModel)
				{
					totalLength += GetStatusTotalLength(listItemModel);
					continue;
				}

				ComboBoxListItemModel comboBox = listItemModel as ComboBoxListItemModel;

				// None and the empty-list placeholder add no bytes. Only real message texts count
				// toward the status total.
				if (comboBox != null && comboBox.SelectedItem.ToString() != Resource.None)
				{
					if (comboBox.SelectedItem.ToString() == comboBox.EmptyListText)
						continue;

					totalLength += System.Text.Encoding.UTF8.GetBytes(comboBox.SelectedItem.ToString()).Length;
				}
			}

			return totalLength;
		}

		#endregion

		#region ===================================================  Обработка конфигураций  ===================================================

		private void Initialize(NewConfigurationMessage message)
		{
			_monitoringHelper = new MonitoringHelper(_context.ObservableDevice);

			IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;

			// Custom messages must be loaded before status messages and notifications, because
			// both look up SmsMessagesCustom by index.
			InitializeValidityPeriodGroup(message);
			InitializeLimitsGroup(message);
			InitializeAuthorizedNumbers(message);
			InitializeSmsForward(message);
			InitializeCustomMessages(message);
			InitializeStatusMessages(message);
			InitializeSmsNotifications(message);
		}

		#region Инициализация модели данными

		private void InitializeValidityPeriodGroup(NewConfigurationMessage message)
		{
			var config = _context.CurrentContext.Config;

			uint cycleTestSentToServerPeriod = ((StrParamBase)_memoryMapService.GetParam<TransmitterSmsPeriodCyclicTestsSendToServer>(config)).Value.ToUInt();
			// The period is stored as a numeric string and matched against the combo items as
			// SmsPeriodType. If nothing matches, the selection is null.
			_testsSentToServerPeriodically.SelectedItem = _testsSentToServerPeriodically.ComboBoxItems.FirstOrDefault(e => (SmsPeriodType)e == (SmsPeriodType)cycleTestSentToServerPeriod);

			uint eventsSentToServerPeriod = ((StrParamBase)_memoryMapService.GetParam<TransmitterSmsPeriodEventsSentToServer>(config)).Value.ToUInt();
			_eventsSentToServerPeriod.SelectedItem = _eventsSentToServerPeriod.ComboBoxItems.FirstOrDefault(e => (SmsPeriodType)e == (SmsPeriodType)eventsSentToServerPeriod);

			uint eventsSentToUserPeriod = ((StrParamBase)_memoryMapService.GetParam<TransmitterSmsPeriodEventsSentToUser>(config)).Value.ToUInt();
			_eventsSentToUserPeriod.SelectedItem = _eventsSentToUserPeriod.ComboBoxItems.FirstOrDefault(e => (SmsPeriodType)e == (SmsPeriodType)eventsSentToUserPeriod);

			uint commandAnswersPeriod = ((StrParamBase)_memoryMapService.GetParam<TransmitterSmsPeriodCommandAnswers>(config)).Value.ToUInt();
			_answersForSMSCommandsPeriod.SelectedItem = _answersForSMSCommandsPeriod.ComboBoxItems.FirstOrDefault(e => (SmsPeriodType)e == (SmsPeriodType)commandAnswersPeriod);
		}

		private void InitializeLimitsGroup(NewConfigurationMessage message)
		{
			var config = _context.CurrentContext.Config;

			var maxQuantity = ((DwordParam)_memoryMapService.GetParam<TransmitterSmsLimitsMaxQuantity>(config)).Value;
			// A stored 0 is shown as the default maximum instead.
			_maxQuantity.Value = maxQuantity == 0 ? TransmitterSmsLimitsMaxQuantity.Default : maxQuantity;

			var counterReset = ((DwordParam)_memoryMapService.GetParam<TransmitterSmsLimitsCounterReset>(config)).Value.TenMilisecondsToMinutes();
			// A counter reset of 0 means limits are off. The time shown then falls back to the
			// default.
			_isLimits.Checked = counterReset > 0;

			if (counterReset == 0)
				counterReset = TransmitterSmsLimitsCounterReset.Default.TenMilisecondsToMinutes();

			_counterReset.LoadValueFrom(counterReset, true);

			AddActions();

			var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);

			_isCyclicTestsSendToServer.Checked = globalOptions.IsCyclicTestsSendToServer;
			_isEventsSentToServer.Checked = globalOptions.IsEventsSentToServer;
			_isEventsSentToUser.Checked = globalOptions.IsEventsSentToUser;
			_isAnswersForSMSCommands.Checked = globalOptions.IsCommandAnswers;
		}

		private void InitializeAuthorizedNumbers(NewConfigurationMessage message)
		{
			var config = _context.CurrentContext.Config;

			AuthorizedPhoneNumbers.Clear();

			var accessingAuthorizedNumbers =
				_memoryMapService.GetDtaParam<TransmitterSmsAuthorizedNumbers>(config, false);

			// An empty stored list means any number is accepted. Any stored entry means only
			// listed numbers are accepted, unless the loop below finds the do-not-accept marker.
			_restrictionKind.SelectedItem = accessingAuthorizedNumbers.Messages.Count > 0
				? RestrictionKind.OnlyAcceptFromAuthorized
				: RestrictionKind.AcceptAnyNumbers;

			foreach (var authorizedNumber in accessingAuthorizedNumbers.Messages)
			{
				// The marker value stands for "accept from nobody". Reading stops there, so no
				// marker is ever shown as a phone number.
				if (authorizedNumber == TransmitterSmsAuthorizedNumbers.DoNotAcceptValue)
				{
					_restrictionKind.SelectedItem = RestrictionKind.DoNotAcceptFromAnyone;
					break;
				}

				AuthorizedPhoneNumbers.Add(new AuthorizedPhoneNumberModel { PhoneNumber = authorizedNumber });
			}
		}

		private void InitializeSmsForward(NewConfigurationMessage message)
		{
			var config = _context.CurrentContext.Config;

			SmsForwards.Clear();

			var phones = _memoryMapService.GetDtaParam<TransmitterSmsForwardNumbers>(config, false);
			var pairs = _memoryMapService.GetDtaParam<TransmitterSmsForwardPairs>(config, false);

			foreach (var pair in pairs.Pairs)
			{
				// Pair items are positions in the forward phone list, not phone numbers. This
				// mirrors how UpdateContextSmsForwards lays them out.
				SmsForwards.Add(new SmsForwardModel { Sender = phones.Messages[(int)pair.Item1], Recipient = phones.Messages[(int)pair.Item2], });
			}
		}

		private void InitializeCustomMessages(NewConfigurationMessage message)
		{
			foreach (string message1 in _context.TransmitterObservableDevice.Messages.Skip(1))
			{
				SmsMessagesCustom.Add(new SmsCustomMessageModel { Message = message1 });
			}
		}

		private void InitializeStatusMessages(NewConfigurationMessage message)
		{
			_comboBoxesWithActions.Clear();

			foreach (MonitoringEventGroupModel model in _context.ObservableDevice.MonitoringEventGroups)
			{
				AddSubGroupsAndEvents(StatusMessagesGroup, model);
			}

			foreach (var cb in _comboBoxesWithActions)
			{
				UpdateParentExtraInfo(cb);
			}
		}

		private void AddSubGroupsAndEvents(ListItemModel mainGroup, MonitoringEventGroupModel eventGroup)
		{
			var subGroup = new GroupExpanderListItemModel
			{
				Id = (int)eventGroup.Id,
				Text = eventGroup.Name,
				IsVisible = true,
				IsVisibleExpanded = true,
				Info = eventGroup.DescriptionForStatus,
				Parent = mainGroup
			};

			foreach (var monitoringEvent in eventGroup.MonitoringEvents)
			{
				// Only transmitter events marked as status events get a combo.
				if (!(monitoringEvent is TransmitterMonitoringEventModel transmitterMonitoringEvent &&
					transmitterMonitoringEvent.IsStatusEvent)) continue;

				string notConvertedName = _monitoringHelper.GetMonitoringEventControlName(monitoringEvent, false, out bool visible);
				var smsEventComboBox = new ComboBoxMonitoringItemModel
				{
					Id = (int)monitoringEvent.DeviceEvent.Id,
					Text = notConvertedName,
					ExtraData = monitoringEvent,
					Parent = subGroup
				};

				// None goes first so that a stored index of 0 selects it.
				smsEventComboBox.ComboBoxItems = new List<object> { Resource.None };

				foreach (var defaultMessage in SmsMessagesCustom)
				{
					smsEventComboBox.ComboBoxItems.Add(defaultMessage);
				}

				smsEventComboBox.ChangeStateActionWithCaller += UpdateParentExtraInfo;
				smsEventComboBox.ChangeStateAction += () =>
				{
					// Runs after every selection change unless an edit is rebuilding the combos.
					// If the selected texts exceed the device total, the previous selection is
					// restored and the header is not refreshed.
					if (!noCombosChangeAction && GetStatusTotalLength() > _context.ObservableDevice.Counts.SmsStatusMessagesTotal)
					{
						_messenger.Publish(new SnackBarMessage(this,
							SnackBarMessageFactory.AlertMessage(Resource.SmsStatusLengthExceeded)));

						var lastSelectedItem = smsEventComboBox.LastSelectedItem;
						// The items are copied before ClearComboBoxItems so the same list can be
						// assigned back before the previous item is selected again.
						var collection = smsEventComboBox.ComboBoxItems.ToArray();
						smsEventComboBox.ClearComboBoxItems();
						smsEventComboBox.ComboBoxItems = collection.ToList();
						smsEventComboBox.SelectedItem = lastSelectedItem;

						return;
					}

					RaisePropertyChanged(() => SmsStatusCustomHeaderText);
				};

				// Combo item 0 is None and items 1..n are the custom messages in list order. The
				// stored 1-based index therefore selects the matching item directly. This only
				// holds because InitializeCustomMessages runs before InitializeStatusMessages in
				// Initialize.
				smsEventComboBox.SelectedItem = smsEventComboBox.ComboBoxItems[(int)transmitterMonitoringEvent.StatusMessageIndex];

				subGroup.Items.Add(smsEventComboBox);

				// Only combos that start with a message get their parent's extra info updated
				// after loading.
				if (smsEventComboBox.SelectedIndex > 0)
					_comboBoxesWithActions.Add(smsEventComboBox);
			}

			foreach (MonitoringEventGroupModel groupModel in eventGroup.SubGroups)
			{
				AddSubGroupsAndEvents(subGroup, groupModel);
			}

			// Groups with no status events at any depth are left out.
			if (subGroup.Items.Count > 0)
				mainGroup.Items.Add(subGroup);
		}

		private void UpdateParentExtraInfo(ListItemModel sender)
		{
			// A parent counts as set when any child combo has something other than None selected.
			WindowHelper.Expander.UpdateParentExtraInfo(sender, cb => cb.SelectedIndex != 0);
		}

		private void InitializeSmsNotifications(NewConfigurationMessage message)
		{
			ITransmitterObservableDevice transmitterObservableDevice = _context.TransmitterObservableDevice;

			int phoneNumberIndex = -1;
			foreach (string phoneNumber in transmitterObservableDevice.PhoneNumbers)
			{
				phoneNumberIndex++;
				List<TransmitterSmsNotificationModel.SelectedEventModel> selectedEvents = new List<TransmitterSmsNotificationModel.SelectedEventModel>();

				foreach (TransmitterMonitoringEvent monitoringDeviceEvent in (_context.CurrentContext as ITransmitterDevice).MonitoringEvents.Events)
				{
					// SingleOrDefault throws if an event holds more than one notification for the
					// same phone index. At most one per phone is expected.
					TransmitterEventSmsNotification transmitterEventSmsNotification = monitoringDeviceEvent.SmsNotifications.SingleOrDefault(e => e.PhoneNumberIndex == phoneNumberIndex);
					if (transmitterEventSmsNotification == null)
						continue;

					// MessageIndex is 1-based, with 0 meaning no message. Subtracting 1 gives the
					// list position, and values that fall outside the loaded custom messages are
					// skipped.
					int messageIndex = transmitterEventSmsNotification.MessageIndex - 1;

					if (messageIndex < 0 || messageIndex >= SmsMessagesCustom.Count)
						continue;

					selectedEvents.Add(new TransmitterSmsNotificationModel.SelectedEventModel
					{
						Event = new MonitoringEventBase(monitoringDeviceEvent.EventType, monitoringDeviceEvent.Number),
						Message = SmsMessagesCustom[messageIndex]
					});
				}

				SmsNotifications.Add(new TransmitterSmsNotificationModel { PhoneNumber = phoneNumber, SelectedEvents = selectedEvents });
			}
		}

		#endregion

		#region Обработка выключенных линий

		public override void ViewAppearing()
		{
			base.ViewAppearing();

			if (_context.CurrentContext.Properties.Support.BidirectionalIO)
			{
				foreach (ListItemModel statusMessagesGroupItem in StatusMessagesGroup.Items)
				{
					UpdateInputOutputVisibility(statusMessagesGroupItem);
				}
			}
		}

		private void UpdateInputOutputVisibility(ListItemModel item)
		{
			foreach (ListItemModel subItem in item.Items)
			{
				if (subItem is ComboBoxListItemModel comboBox && comboBox.ExtraData is TransmitterMonitoringEventModel ev &&
					(ev.MonitoringGroupType == MonitoringGroupType.Input || ev.MonitoringGroupType == MonitoringGroupType.Output))
				{
					string notConvertedName = _monitoringHelper.GetMonitoringEventControlName(ev, false, out bool visible);
					subItem.Text = notConvertedName;
					subItem.IsVisibleExpanded = subItem.IsVisible = visible;

					// A line that is no longer visible loses its selected message. It is neither
					// counted nor saved.
					if (!visible && comboBox.SelectedIndex > 0)
						comboBox.SelectedItem = comboBox.ComboBoxItems.First();
				}
				else if (subItem is GroupExpanderListItemModel)
				{
					UpdateInputOutputVisibility(subItem);
				}
			}
		}

		/// <summary>
		/// Collects, at any depth, only combos whose event belongs to an input or output line.
		/// </summary>
		private IList<ComboBoxListItemModel> GetAllLineComboBoxes(ListItemModel item)
		{
			List<ComboBoxListItemModel> result = new List<ComboBoxListItemModel>();
			foreach (ListItemModel subItem in item.Items)
			{
				if (subItem is ComboBoxListItemModel comboBox && comboBox.ExtraData is TransmitterMonitoringEventModel ev &&
					(ev.MonitoringGroupType == MonitoringGroupType.Input || ev.MonitoringGroupType == MonitoringGroupType.Output))
				{
					result.Add(comboBox);
				}
				else if (subItem is GroupExpanderListItemModel)
				{
					foreach (ComboBoxListItemModel modelTransmitterMonitoringEvent in GetAllLineComboBoxes(subItem))
					{
						result.Add(modelTransmitterMonitoringEvent);
					}
				}
			}
			return result;
		}

		private void TransmitterLinesChanged(TransmitterLinesChangedMessage message)
		{
			var allComboBoxes = new List<ComboBoxListItemModel>();

			foreach (ListItemModel statusMessagesGroupItem in StatusMessagesGroup.Items)
			{
				allComboBoxes = allComboBoxes.Concat(GetAllLineComboBoxes(statusMessagesGroupItem)).ToList();
			}

			if (message.IsRoleChanged)
			{
				var usedGroup = message.ViewModel.LineRoleIsOutput ? MonitoringGroupType.Output : MonitoringGroupType.Input;
				// On a role change, messages on the line's events in the group matching its new
				// role are reset to None. Id is compared as Id + 1, so line Id 0 matches event
				// number 1.
				allComboBoxes = allComboBoxes.Where(c => ((TransmitterMonitoringEventModel)c.ExtraData).MonitoringGroupType == usedGroup).ToList();

				foreach (var cb in allComboBoxes.Where(c => ((TransmitterMonitoringEventModel)c.ExtraData).DeviceEvent.EventNumber == message.ViewModel.Id + 1))
				{
					cb.SelectedItem = cb.ComboBoxItems.First();
				}
			}
			else if (message.OldId != message.NewId)
			{
				var usedGroup = message.ViewModel.LineRoleIsOutput ? MonitoringGroupType.Input : MonitoringGroupType.Output;
				allComboBoxes = allComboBoxes.Where(c => ((TransmitterMonitoringEventModel)c.ExtraData).MonitoringGroupType == usedGroup).ToList();

				// Selections move from the events numbered OldId to those numbered NewId, and the
				// old ones are reset to None. oldComboBoxes must hold at least as many entries as
				// newComboBoxes.
				var oldComboBoxes = allComboBoxes.Where(c => ((TransmitterMonitoringEventModel)c.ExtraData).DeviceEvent.EventNumber == message.OldId).ToArray();
				var newComboBoxes = allComboBoxes.Where(c => ((TransmitterMonitoringEventModel)c.ExtraData).DeviceEvent.EventNumber == message.NewId).ToArray();

				for (int i = 0; i < newComboBoxes.Length; i++)
				{
					var oldValue = oldComboBoxes[i].SelectedItem;
					// == on object compares references. The value must be the same item instance,
					// otherwise the new combo gets null.
					newComboBoxes[i].SelectedItem = newComboBoxes[i].ComboBoxItems.FirstOrDefault(o => o == oldValue);
					oldComboBoxes[i].SelectedItem = oldComboBoxes[i].ComboBoxItems.First();
				}
			}

			UpdateSmsNotificationLines(message);
		}

		#endregion

		#region Обновление данных

		public void UpdateContext(IDevice device, bool validates = true)
		{
			if (!(device is ITransmitterDevice transmitterDevice))
				return;

			// Resets messages on hidden input/output lines to None before any status index is
			// written. Hidden lines therefore save as 0.
			ViewAppearing();

			UpdateContextValidityPeriodGroup(transmitterDevice, validates);
			UpdateContextLimitsGroups(transmitterDevice, validates);
			UpdateContextSmsForwards(transmitterDevice, validates);
			UpdateContextAuthorizedNumbers(transmitterDevice, validates);
			UpdateContextCustomMessages(transmitterDevice, validates);
			UpdateContextSmsNotifications(transmitterDevice, validates);
			UpdateContextStatusMessages(transmitterDevice, validates);

			_logger.Info($"{this} updated context");
		}

		private void UpdateContextSmsNotifications(ITransmitterDevice device, bool validates)
		{
			// Phone numbers and every event's notification list are cleared and rebuilt from
			// SmsNotifications. Entries removed in the UI therefore disappear from the device
			// model.
			_context.TransmitterObservableDevice.PhoneNumbers.Clear();

			ClearEventNotificationModels();

			foreach (TransmitterSmsNotificationModel notificationModel in SmsNotifications)
			{
				_context.TransmitterObservableDevice.PhoneNumbers.Add(notificationModel.PhoneNumber);

				foreach (var eventModel in notificationModel.SelectedEvents)
				{
					TransmitterMonitoringEventModel monitoringEventModel = GetEventModel(eventModel.Event);

					monitoringEventModel.SmsNotifications.Add(new TransmitterEventSmsNotification
					{
						MessageIndex = (short)(SmsMessagesCustom.IndexOf(eventModel.Message) + 1),
						PhoneNumberIndex = (short)SmsNotifications.IndexOf(notificationModel)
					});
				}
			}
		}

		private void ClearEventNotificationModels()
		{
			foreach (var monitoringEventGroupModel in _context.ObservableDevice.MonitoringEventGroups)
			{
				ClearEventNotificationModels(monitoringEventGroupModel);
			}
		}

		private void ClearEventNotificationModels(MonitoringEventGroupModel group)
		{
			foreach (var monitoringEvent in group.MonitoringEvents)
			{
				if (monitoringEvent is TransmitterMonitoringEventModel ev)
					ev.SmsNotifications.Clear();
			}

			foreach (var subGroup in group.SubGroups)
			{
				ClearEventNotificationModels(subGroup);
			}
		}

		public TransmitterMonitoringEventModel GetEventModel(MonitoringEventBase ev)
		{
			foreach (MonitoringEventGroupModel monitoringEventGroupModel in _context.ObservableDevice.MonitoringEventGroups)
			{
				var value = GetEventModel(ev, monitoringEventGroupModel);
				if (value != null)
					return value;
			}

			// Returns null when no group holds the event.
			return null;
		}
		private TransmitterMonitoringEventModel GetEventModel(MonitoringEventBase ev, MonitoringEventGroupModel group)
		{
			foreach (var monitoringEvent in group.MonitoringEvents)
			{
				// Events are matched with Equals on DeviceEvent. A group's own events are checked
				// before its subgroups, and the first match wins.
				if (ev.Equals(monitoringEvent.DeviceEvent))
					return monitoringEvent as TransmitterMonitoringEventModel;
			}

			foreach (var subGroup in group.SubGroups)
			{
				var value = GetEventModel(ev, subGroup);
				if (value != null)
					return value;
			}

			return null;
		}

		private void UpdateContextCustomMessages(ITransmitterDevice device, bool validates)
		{
			_context.TransmitterObservableDevice.Messages.Clear();
			// Slot 0 of the device message list is kept empty, so custom messages start at index 1
			// and index 0 means "no message". For example, custom messages ["Fire", "Gas"] are
			// written as ["", "Fire", "Gas"]. The load side skips this slot with Skip(1).
			_context.TransmitterObservableDevice.Messages.Add(string.Empty);

			foreach (SmsCustomMessageModel messageModel in SmsMessagesCustom)
				_context.TransmitterObservableDevice.Messages.Add(messageModel.Message);
		}

		private void UpdateContextStatusMessages(IDevice device, bool validates)
		{
			foreach (ListItemModel statusMessagesGroupItem in StatusMessagesGroup.Items)
			{
				UpdateContextStatusSubGroupMessages(statusMessagesGroupItem);
			}
		}

		private void UpdateContextStatusSubGroupMessages(ListItemModel item)
		{
			foreach (ListItemModel subItem in item.Items)
			{
				if (subItem is ComboBoxListItemModel comboBox && comboBox.ExtraData is TransmitterMonitoringEventModel ev)
					ev.StatusMessageIndex = (short)(comboBox.SelectedItem is SmsCustomMessageModel model ? SmsMessagesCustom.IndexOf(model) + 1 : 0);
				else if (subItem is GroupExpanderListItemModel)
				{
					UpdateContextStatusSubGroupMessages(subItem);
				}
			}
		}

		private void UpdateContextValidityPeriodGroup(IDevice device, bool validates)
		{
			var config = device.Config;

			_memoryMapService.SetParam<TransmitterSmsPeriodCyclicTestsSendToServer>(config,
				((int) _testsSentToServerPeriodically.SelectedItem).ToString());

			_memoryMapService.SetParam<TransmitterSmsPeriodEventsSentToServer>(config,
				((int)_eventsSentToServerPeriod.SelectedItem).ToString());

			_memoryMapService.SetParam<TransmitterSmsPeriodEventsSentToUser>(config,
				((int)_eventsSentToUserPeriod.SelectedItem).ToString());

			_memoryMapService.SetParam<TransmitterSmsPeriodCommandAnswers>(config,
				((int)_answersForSMSCommandsPeriod.SelectedItem).ToString());
		}

		private void UpdateContextLimitsGroups(IDevice device, bool validates)
		{
			var config = device.Config;

			_memoryMapService.SetParam<TransmitterSmsLimitsMaxQuantity>(config, (uint)_maxQuantity.Value);
			var counterReset = _counterReset.SelectedValueInCustomValueType.Value;
			// The value goes through TenMilisecondsToMinutes on load and MinutesToTenMiliseconds
			// on save, so the two conversions must stay inverse.
			_memoryMapService.SetParam<TransmitterSmsLimitsCounterReset>(config, (uint)(_isLimits.Checked ? counterReset.MinutesToTenMiliseconds() : 0));
			var globalOptions = _memoryMapService.GetParam<TransmitterGlobalOptions>(config);

			globalOptions.IsCyclicTestsSendToServer = _isCyclicTestsSendToServer.Checked;
			globalOptions.IsEventsSentToServer = _isEventsSentToServer.Checked;
			globalOptions.IsEventsSentToUser = _isEventsSentToUser.Checked;
			globalOptions.IsCommandAnswers = _isAnswersForSMSCommands.Checked;

			_memoryMapService.SetParam(config, globalOptions);
		}

		private void UpdateContextSmsForwards(IDevice device, bool validates)
		{
			var config = device.Config;

			var phones = _memoryMapService.GetDtaParam<TransmitterSmsForwardNumbers>(config, false);
			var pairs = _memoryMapService.GetDtaParam<TransmitterSmsForwardPairs>(config, false);

			var messages = phones.Messages;
			var pairsList = pairs.Pairs;
			messages.Clear();
			pairsList.Clear();

			foreach (SmsForwardModel forwardModel in SmsForwards)
			{
				// Each forward stores its sender and recipient next to each other in the phone
				// list, and the pair holds their two positions. For example, two forwards give
				// phones [S0, R0, S1, R1] and pairs (0,1), (2,3). The pair must be added before
				// the numbers, because it reads messages.Count.
				pairsList.Add(new ValueTuple<short, short>((short)messages.Count, (short)(messages.Count + 1)));
				messages.Add(forwardModel.Sender);
				messages.Add(forwardModel.Recipient);
			}

			_memoryMapService.SetDtaParam(config, phones);
			_memoryMapService.SetDtaParam(config, pairs);
		}

		private void UpdateContextAuthorizedNumbers(IDevice device, bool validates)
		{
			var config = device.Config;

			var accessingAuthorizedNumbers =
				_memoryMapService.GetDtaParam<TransmitterSmsAuthorizedNumbers>(config, false);

			((DtaParamInPoolStrData) accessingAuthorizedNumbers).Messages.Clear();

			// The do-not-accept marker is written as the only entry, replacing any listed numbers.
			// InitializeAuthorizedNumbers relies on this.
			if ((RestrictionKind)_restrictionKind.SelectedItem == RestrictionKind.DoNotAcceptFromAnyone)
			{
				((DtaParamInPoolStrData)accessingAuthorizedNumbers).Messages.Add(TransmitterSmsAuthorizedNumbers.DoNotAcceptValue);
			}
			else if ((RestrictionKind)_restrictionKind.SelectedItem == RestrictionKind.OnlyAcceptFromAuthorized)
			{
				foreach (AuthorizedPhoneNumberModel phoneNumberModel in AuthorizedPhoneNumbers)
				{
					((DtaParamInPoolStrData) accessingAuthorizedNumbers).Messages.Add(phoneNumberModel.PhoneNumber);
				}
			}

			_memoryMapService.SetDtaParam(config, accessingAuthorizedNumbers);
		}

		/// <summary>
		/// Collects every combo under the group, descending through nested expanders.
		/// </summary>
		private IList<ComboBoxListItemModel> GetComboBoxes(GroupExpanderListItemModel group)
		{
			var list = new List<ComboBoxListItemModel>();
			GetComboBoxes(group, ref list);
			return list;
		}

		private void GetComboBoxes(GroupExpanderListItemModel group, ref List<ComboBoxListItemModel> result)
		{
			foreach (ListItemModel item in group.Items)
			{
				GroupExpanderListItemModel extender = item as GroupExpanderListItemModel;
				if (extender != null)
				{
					GetComboBoxes(extender, ref result);
					continue;
				}

				ComboBoxListItemModel comboBox = item as ComboBoxListItemModel;
				if (comboBox != null)
				{
					result.Add(comboBox);
				}
			}
		}

		#endregion

		#endregion

		#region ===================================================  commands  ===================================================

		public async void AddSmsMessageCustomCommand()
		{
			// The limit is checked twice: here, so the dialog is not opened when there is no room
			// left, and after the dialog, with the new text's bytes added. For example, with a
			// limit of 100 and 95 used, a 10-byte message is rejected.
			int smsMessagesLength = SmsMessagesTotalLength;
			if (smsMessagesLength >= _context.ObservableDevice.Counts.SmsMessagesTotal)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.AllSmsMessagesCustomAreOccupied)));
				return;
			}

			var addDialog = Mvx.IoCProvider.IoCConstruct<AddSmsMessageCustomDialogTransmitterViewModel>();
			addDialog.Title = Resource.AddSmsCustomMessage;
			var smsMessageCustom = await _navigationService.Navigate<SmsCustomMessageModel>(addDialog);

			if (smsMessageCustom == null) return;

			if (System.Text.Encoding.UTF8.GetBytes(smsMessageCustom.Message).Length + smsMessagesLength > _context.ObservableDevice.Counts.SmsMessagesTotal)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.AllSmsMessagesCustomAreOccupied)));
				return;
			}

			SmsMessagesCustom.Add(smsMessageCustom);
			AddedItem = true;
			SelectedIndexSmsMessage = SmsMessagesCustom.Count - 1;

			UpdateComboBoxItems();
		}

		public async void EditSmsMessageCustomCommand(object element)
		{
			if (!(element is SmsCustomMessageModel smsMassageCustom)) return;

			int editingItemIndex = SmsMessagesCustom.IndexOf(smsMassageCustom);

			var editDialog = Mvx.IoCProvider.IoCConstruct<AddSmsMessageCustomDialogTransmitterViewModel>();
			editDialog.Title = Resource.EditSmsCustomMessage;
			var newSmsMessageCustom =
				await _navigationService.Navigate<SmsCustomMessageModel, SmsCustomMessageModel>(editDialog, SmsMessagesCustom[editingItemIndex]);

			if (newSmsMessageCustom == null)
				return;

			// The length of the message being edited is left out, so only the other messages plus
			// the new text are counted. For example, with a limit of 100, others at 80 and a new
			// text of 25 bytes, the edit is rejected.
			int totalLength = SmsMessagesCustom.Except(new[]{ SmsMessagesCustom[editingItemIndex]}).Sum(m => System.Text.Encoding.UTF8.GetBytes(m.Message).Length);
			if (System.Text.Encoding.UTF8.GetBytes(newSmsMessageCustom.Message).Length + totalLength > _context.ObservableDevice.Counts.SmsMessagesTotal)
			{
				_messenger.Publish(new SnackBarMessage(this,
					SnackBarMessageFactory.AlertMessage(Resource.AllSmsMessagesCustomAreOccupied)));
				return;
			}

			string oldValue = string.Copy(SmsMessagesCustom[editingItemIndex].Message);
			// The message is changed on the existing instance rather than replaced. Status combos
			// and notification selections hold this same object, so they pick up the new text.
			SmsMessagesCustom[editingItemIndex].Message = newSmsMessageCustom.Message;
			// Setting this flag turns off the per-combo length check while UpdateComboBoxItems
			// reassigns every selection. The total is then checked once below. It must be set
			// before the rebuild and cleared after any revert.
			noCombosChangeAction = true;
			UpdateComboBoxItems();

			// If the edited message pushes the status texts over the device limit, the old text is
			// restored and the combos are rebuilt again. That way the status selections never end
			// up over the limit.
			if (GetStatusTotalLength() > _context.ObservableDevice.Counts.SmsStatusMessagesTotal)
			{
				SmsMessagesCustom[editingItemIndex].Message = oldValue;
				UpdateComboBoxItems();
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.TotalLengthOfStatusMessagesWasExceeded)));
			}
			noCombosChangeAction = false;
			await RaisePropertyChanged(() => SmsMessagesCustomHeaderText);
		}

		public async void RemoveSmsMessageCustomCommand(object elements)
		{
			var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<SmsCustomMessageModel>().ToArray();
			List<int> removedIndexes = new List<int>();

			if (modelsCollection.Length > 0)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, modelsCollection.Length);

				if (!answer)
					return;

				// Positions are taken before any removal and shifted by 1 to match combo
				// positions, where slot 0 is None. UpdateComboBoxItems uses them to move
				// selections down.
				removedIndexes = modelsCollection.Select(m => SmsMessagesCustom.IndexOf(m) + 1).ToList();

				foreach (SmsCustomMessageModel removeModel in modelsCollection)
				{
					await RemoveSmsMessageCustomCommand(removeModel, false);
				}
			}

			UpdateComboBoxItems(removedIndexes);
			UpdateComboBoxSmsNotifications();
		}

		private void UpdateComboBoxSmsNotifications()
		{
			foreach (TransmitterSmsNotificationModel notificationModel in SmsNotifications)
			{
				// Drops notification selections whose message was removed, so no selection is left
				// pointing at a message that is gone. Without this, the save would write index 0.
				notificationModel.SelectedEvents = notificationModel.SelectedEvents.Where(e => SmsMessagesCustom.Contains(e.Message)).ToList();
			}
		}

		public async Task<bool> RemoveSmsMessageCustomCommand(SmsCustomMessageModel smsMessage, bool showRemoveDialog = true)
		{
			if (showRemoveDialog)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, 1);
				if (!answer) return false;
			}

			int selectedIndex = SmsMessagesCustom.IndexOf(smsMessage);
			SmsMessagesCustom.Remove(smsMessage);
			RemovedItem = true;

			if (SmsMessagesCustom.Count > 0)
			{
				if (SmsMessagesCustom.Count == selectedIndex)
					selectedIndex--;

				SelectedIndexSmsMessage = selectedIndex;
			}
			else
			{
				SelectedIndexSmsMessage = -1;
			}

			return true;
		}

		private void UpdateComboBoxItems(IEnumerable<int> removedIndexes = null)
		{
			foreach (GroupExpanderListItemModel group in StatusMessagesGroup.Items.OfType<GroupExpanderListItemModel>())
			{
				foreach (var comboBox in GetComboBoxes(group))
				{
					var selectedIndex = comboBox.ComboBoxItems.IndexOf(comboBox.SelectedItemObservable);
					// Counts how many removed positions sit at or before the current selection.
					// For example, with items [None, A, B, C] and C selected (3), removing A (1)
					// gives 1, so the selection becomes 2, which is C again.
					var removeSelection = removedIndexes == null ? 0 : removedIndexes.Contains(selectedIndex) ? selectedIndex : removedIndexes.Count(i => i <= selectedIndex);

					// Item 0 (None) is kept and the rest is rebuilt from the current custom
					// messages. This keeps the 1-based mapping.
					comboBox.ComboBoxItems = comboBox.ComboBoxItems.Take(1).Concat(SmsMessagesCustom).ToList();

					// A computed position that is out of range falls back to 0, which is None.
					var newSel = selectedIndex - removeSelection >= 0 && selectedIndex - removeSelection < comboBox.ComboBoxItems.Count
						? selectedIndex - removeSelection
						: 0;

					comboBox.SelectedItem = comboBox.ComboBoxItems[newSel];
				}
			}
		}

		public async void RemoveSmsNotificationsCommand(object elements)
		{
			var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<TransmitterSmsNotificationModel>().ToArray();
			if (modelsCollection.Length > 0)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();

				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, modelsCollection.Length);

				if (!answer)
					return;

				foreach (TransmitterSmsNotificationModel removeModel in modelsCollection)
				{
					await RemoveSmsNotificationCommand(removeModel, false);
				}
			}
		}

		public async Task<bool> RemoveSmsNotificationCommand(TransmitterSmsNotificationModel smsNotification, bool showRemoveDialog = true)
		{
			if (showRemoveDialog)
			{
				var removeViewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
				bool answer = await _navigationService.Navigate<int, bool>(removeViewModel, 1);

				if (!answer) return false;
			}

			int selectedIndex = SmsNotifications.IndexOf(smsNotification);
			SmsNotifications.Remove(smsNotification);
			RemovedItem = true;

			if (SmsNotifications.Count > 0)
			{
				if (SmsNotifications.Count == selectedIndex)
					selectedIndex--;

				SelectedIndexSmsNotification = selectedIndex;
			}
			else
			{
				SelectedIndexSmsNotification = -1;
			}

			return true;
		}

		public async void AddSmsNotificationCommand()
		{
			if (SmsNotifications.Count >= _context.ObservableDevice.Counts.SmsNotifications)
			{
				_messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.AllSmsNotificationsAreOccupied)));
				return;
			}

			var addDialog = Mvx.IoCProvider.IoCConstruct<AddTransmitterSmsNotificationDialogViewModel>();
			addDialog.Title = Resource.AddSmsNotification;
			// The dialog receives the live custom message list, so selections refer to the same
			// message instances.
			var smsNotification = await _navigationService.Navigate<IList<SmsCustomMessageModel>, TransmitterSmsNotificationModel>(addDialog, SmsMessagesCustom);

			if (smsNotification == null) return;

			SmsNotifications.Add(smsNotification);
			AddedItem = true;
			SelectedIndexSmsNotification = SmsNotifications.Count - 1;
		}

		public void UpdateSmsNotificationLines(TransmitterLinesChangedMessage message)
		{
			var allEvents = new List<MonitoringEventModelBase>();
			//Собрать все события уведомлений в одном списке
			foreach (MonitoringEventGroupModel monitoringEventGroup in _context.ObservableDevice.MonitoringEventGroups)
			{
				GetAllLinesNotificationEvents(monitoringEventGroup, ref allEvents);
			}

			//Обновить каждую модель уведомления
			foreach (TransmitterSmsNotificationModel transmitterSmsNotificationModel in SmsNotifications)
			{
				var updatedListEvents = new List<TransmitterSmsNotificationModel.SelectedEventModel>();

				foreach (TransmitterSmsNotificationModel.SelectedEventModel oldSelection in transmitterSmsNotificationModel.SelectedEvents)
				{
					//Если такого события нет в списке событий линий, то настройку сохранить без изменений
					if (allEvents.FirstOrDefault(e => e.DeviceEvent == oldSelection.Event) == null)
					{
						updatedListEvents.Add(oldSelection);
						continue;
					}

					//Если роли линий не поменялись, но поменяли их по порядку, то надо изменить настройку
					if (!message.IsRoleChanged && message.OldId != message.NewId)
					{
						MonitoringEventModelBase oldEvent = allEvents.FirstOrDefault(e => e.DeviceEvent.EventNumber == message.OldId && e.DeviceEvent.EventType == oldSelection.Event.EventType);
						MonitoringEventModelBase newEvent = allEvents.FirstOrDefault(e => e.DeviceEvent.EventNumber == message.NewId && e.DeviceEvent.EventType == oldSelection.Event.EventType);

						if (newEvent != null)
						{
							//Если событие изменилось, то создать новую настройку с новым событием и старой записью
							var newSetting = new TransmitterSmsNotificationModel.SelectedEventModel
							{
								Event = newEvent.DeviceEvent, Message = oldSelection.Message
							};

							updatedListEvents.Add(newSetting);
						}
						else if(oldEvent != null)
						{
							//Если событие не изменилось и старое событие было, то просто сохранить настройку
							updatedListEvents.Add(oldSelection);
						}
					}
				}

				transmitterSmsNotificationModel.SelectedEvents = updatedListEvents;
			}
		}

		private void GetAllLinesNotificationEvents(MonitoringEventGroupModel monitoringEventGroup, ref List<MonitoringEventModelBase> allEvents)
		{
			// Subgroups are collected before the group's own events. Only SMS-notification events
			// on input or output lines are included.
			foreach (MonitoringEventGroupModel subGroup in monitoringEventGroup.SubGroups)
			{
				GetAllLinesNotificationEvents(subGroup, ref allEvents);
			}

			foreach (MonitoringEventModelBase monitoringEvent in monitoringEventGroup.MonitoringEvents)
			{
				if(!monitoringEvent.IsSmsNotificationEvent)
					continue;

				var group = monitoringEvent.MonitoringGroupType;
				if (group != MonitoringGroupType.Input && group != MonitoringGroupType.Output)
					continue;

				allEvents.Add(monitoringEvent);
			}
		}

		public async void EditSmsNotificationCommand(object element)
		{
			if (!(element is TransmitterSmsNotificationModel smsNotificationModel)) return;

			int editingItemIndex = SmsNotifications.IndexOf(smsNotificationModel);

			var editDialog = Mvx.IoCProvider.IoCConstruct<AddTransmitterSmsNotificationDialogViewModel>();
			editDialog.Title = Resource.EditSmsNotification;
			// The dialog is filled from the existing entry before it is shown.
			editDialog.InitWith(SmsNotifications[editingItemIndex]);
			var newSmsNotification = await _navigationService.Navigate<IList<SmsCustomMessageModel>, TransmitterSmsNotificationModel>(editDialog, SmsMessagesCustom);

			if (newSmsNotification == null)
				return;

			// The existing instance is updated, so its position and PhoneNumberIndex stay the
			// same.
			SmsNotifications[editingItemIndex].SelectedEvents = newSmsNotification.SelectedEvents;
			SmsNotifications[editingItemIndex].PhoneNumber = newSmsNotification.PhoneNumber;
		}
		#endregion
	}

}
