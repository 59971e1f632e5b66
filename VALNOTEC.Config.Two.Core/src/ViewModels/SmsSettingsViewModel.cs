/*
 * Loads the device's text-message settings from the configuration memory into editable screen
 * state and writes them back. On a new configuration, Initialize reads the option flags, validity
 * periods and limits. It also reads four slot-based lists (forwards, allowed numbers, custom
 * messages, notifications) and builds a tree of per-event combo boxes. In each combo, item 0 is
 * "none" and the remaining items mirror the custom messages in list order. Add, edit and remove
 * commands change the lists through dialogs, keep a single selection across the lists and re-sync
 * the combo entries whenever messages change. SynchronizeEvents copies the combo choices and
 * notification selections onto the shared monitoring event models, and UpdateContext writes flags,
 * periods, limits and the compacted lists into the configuration, clearing or padding unused
 * slots.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Application.Core;
using Application.Core.DataContext;
using Application.Core.Domain;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.Events;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Monitoring.MonitoringEvent;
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
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.ViewModels.ViewModelResult;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Holds the setting groups, the four editable lists and the per-event message pickers.
    /// Initialize replaces the list collections with new instances on every configuration, so any
    /// outside reference to an old collection instance stops reflecting the screen.
    /// </summary>
    public partial class SmsSettingsViewModel : BaseViewModel, IAddRemoveModel, IContextUpdater, IEventsSynchronizer
    {
        /// <summary>
        /// OptionsGroup, ValidityPeriodGroup and LimitsGroup get fixed items in InitializeGroups.
        /// SmsEventsGroup's items are rebuilt from the monitoring event groups each time
        /// InitializeSmsCustomMessages runs.
        /// </summary>
        private GroupListItemModel _optionsGroup;
        private GroupListItemModel _smsEventsGroup;
        private GroupListItemModel _validityPeriodGroup;
        private GroupListItemModel _limitsGroup;

        public GroupListItemModel OptionsGroup
        {
            get => _optionsGroup;
            set => SetProperty(ref _optionsGroup, value);
        }

        public GroupListItemModel SmsEventsGroup
        {
            get => _smsEventsGroup;
            set => SetProperty(ref _smsEventsGroup, value);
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

        /// <summary>
        /// True only when the current context was authorized as an installer; recomputed on every
        /// Initialize.
        /// </summary>
        private bool _isInstallerMode;

        public bool IsInstallerMode
        {
            get => _isInstallerMode;
            set => SetProperty(ref _isInstallerMode, value);
        }

        private ObservableCollection<SmsNotificationModel> _smsNotifications;

        public ObservableCollection<SmsNotificationModel> SmsNotifications
        {
            get => _smsNotifications;
            set => SetProperty(ref _smsNotifications, value);
        }

        private ObservableCollection<AuthorizedPhoneNumberModel> _authorizedPhoneNumbers;

        public ObservableCollection<AuthorizedPhoneNumberModel> AuthorizedPhoneNumbers
        {
            get => _authorizedPhoneNumbers;
            set => SetProperty(ref _authorizedPhoneNumbers, value);
        }

        private ObservableCollection<SmsForwardModel> _smsForwards;

        public ObservableCollection<SmsForwardModel> SmsForwards
        {
            get => _smsForwards;
            set => SetProperty(ref _smsForwards, value);
        }

        private ObservableCollection<SmsCustomMessageModel> _smsMessagesCustom;

        public ObservableCollection<SmsCustomMessageModel> SmsMessagesCustom
        {
            get => _smsMessagesCustom;
            set => SetProperty(ref _smsMessagesCustom, value);
        }

        private int _selectedIndexSmsForward;

        public int SelectedIndexSmsForward
        {
            get => _selectedIndexSmsForward;
            set
            {
                SavedIndex = value;
                // Selecting an item (index 0 or more) in one list clears the selection in the
                // other three, so at most one list shows a selection. Setting -1 does not cascade,
                // which is what stops the nested setter calls from recursing back into this one.
                if (value >= 0)
                {
                    SelectedIndexAuthorizedNumber = -1;
                    SelectedIndexSmsNotification = -1;
                    SelectedIndexSmsMessage = -1;
                }

                SetProperty(ref _selectedIndexSmsForward, value);
            }
        }

        private int _selectedIndexAuthorizedNumber;

        public int SelectedIndexAuthorizedNumber
        {
            get => _selectedIndexAuthorizedNumber;
            set
            {
                SavedIndex = value;
                if (value >= 0)
                {
                    SelectedIndexSmsForward = -1;
                    SelectedIndexSmsNotification = -1;
                    SelectedIndexSmsMessage = -1;
                }

                SetProperty(ref _selectedIndexAuthorizedNumber, value);
            }
        }

        private int _selectedIndexSmsNotification;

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

        private int _selectedIndexSmsMessage;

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

        /// <summary>
        /// AddedItem and RemovedItem are set to true by the add and remove commands; this class
        /// never sets them back to false.
        /// </summary>
        public bool AddedItem { get; set; }

        public bool RemovedItem { get; set; }

        public int SavedIndex { get; set; }


        /// <summary>
        /// These controls are placed into the groups by InitializeGroups, loaded from the
        /// configuration in Initialize and written back in UpdateContext.
        /// </summary>
        private readonly CheckableListItemModel _isCallBeforeSendingSms;
        private readonly CheckableListItemModel _isRemoveUnsentSms;
        private readonly ComboBoxListItemModel _restrictionKind;
        private readonly ComboBoxListItemModel _testsSentToServerPeriodically;
        private readonly ComboBoxListItemModel _eventsSentToServerPeriod;
        private readonly ComboBoxListItemModel _eventsSentToUserPeriod;
        private readonly ComboBoxListItemModel _answersForSMSCommandsPeriod;
        private readonly CheckableListItemModel _isLimits;
        private readonly CheckableListItemModel _isCyclicTestsSendToServer;
        private readonly CheckableListItemModel _isEventsSentToServer;
        private readonly CheckableListItemModel _isEventsSentToUser;
        private readonly CheckableListItemModel _isAnswersForSMSCommands;
        /// <summary>
        /// _maxQuantity and _counterReset are children of the _isLimits checkbox; AddActions shows
        /// or hides them with it.
        /// </summary>
        private readonly SliderListItemModel _maxQuantity;
        private readonly ComboBoxTimeItemModel _counterReset;


        public bool IsMultiList { get; set; }

        /// <summary>
        /// Returns NaN rather than a fixed size when the authorized-numbers restriction is
        /// selected, and 0 otherwise so the list takes no height.
        /// _restrictionKind.ChangeStateAction raises a change for this property whenever the
        /// selection changes.
        /// </summary>
        public double AuthorizedListHeight
        {
            get
            {
                if ((RestrictionKind) _restrictionKind.SelectedItem == RestrictionKind.AuthorizedNumbers)
                {
                    return double.NaN;
                }

                return 0;
            }
        }

        /// <summary>
        /// Also decides whether Search looks through the authorized numbers, so hidden numbers
        /// never show up as search results.
        /// </summary>
        public bool IsAuthorizedPhoneNumbers => (RestrictionKind) _restrictionKind.SelectedItem == RestrictionKind.AuthorizedNumbers;

        /// <summary>
        /// Each header shows the list's caption, the current item count and the device's slot
        /// capacity; for example, 2 forwards on a device with 8 slots gives "{caption}  2/8". The
        /// collection change handlers in InitializeCollections keep the count current.
        /// </summary>
        public string SmsForwardHeaderText =>
            $"{Resource.SmsForwarding}  {SmsForwards.Count}/{_context.ObservableDevice.Counts.SmsForwards}";

        public string SmsNotificationsHeaderText =>
            $"{Resource.SmsNotifications}  {SmsNotifications.Count}/{_context.ObservableDevice.Counts.SmsNotifications}";

        public string AuthorizedPhoneNumbersHeaderText =>
            $"{Resource.AcceptSMSCommandsFromNumbersBelow}  {AuthorizedPhoneNumbers.Count}/{_context.ObservableDevice.Counts.AuthorizedSmsPhoneNumbers}";

        public string SmsMessagesCustomHeaderText =>
            $"{Resource.CustomSmsMessages}  {SmsMessagesCustom.Count}/{_context.ObservableDevice.Counts.SmsMessagesTotal}";

        /// <summary>
        /// Every combo box created by the last event-tree build. GetSmsEventsGroups clears it and
        /// refills it through AddSubGroupsAndEvents, then uses it to refresh each parent's extra
        /// info once the whole tree exists.
        /// </summary>
        private readonly List<ComboBoxListItemModel> _comboBoxesWithActions;
        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;
        private readonly MonitoringHelper _monitoringHelper;

        public MonitoringEventGroupsModel AllEventGroups => _context.ObservableDevice.MonitoringEventGroups;

        public int SynchronizeOrder => 1;

        /// <summary>
        /// Creates fresh collections and wires each one to raise both the collection property and
        /// its header text, so the "count/capacity" header follows every add and remove.
        /// </summary>
        private void InitializeCollections()
        {
            SmsForwards = new ObservableCollection<SmsForwardModel>();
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
            SmsNotifications = new ObservableCollection<SmsNotificationModel>();
            SmsNotifications.CollectionChanged += (sender, args) =>
            {
                RaisePropertyChanged(() => SmsNotifications);
                RaisePropertyChanged(() => SmsNotificationsHeaderText);
            };
            SmsMessagesCustom = new ObservableCollection<SmsCustomMessageModel>();
            SmsMessagesCustom.CollectionChanged += (sender, args) =>
            {
                RaisePropertyChanged(() => SmsMessagesCustom);
                RaisePropertyChanged(() => SmsMessagesCustomHeaderText);
            };

            // Drops the old per-event combo boxes; the null-conditional covers a group whose item
            // list was never created. InitializeSmsCustomMessages assigns the new items.
            SmsEventsGroup.Items?.Clear();
        }

        /// <summary>
        /// Runs for a SearchMessage and collects every match on this screen into one result group
        /// headed by the view model's title. Option groups are searched through SearchAssistant.
        /// List items are matched here, case-insensitively, against "header -&gt; item" strings.
        /// </summary>
        private void Search(SearchMessage message)
        {
            var listItemModel = new SearchedElementsGroup()
            {
                Header = Title
            };

            SearchAssistant.AddGroup(this, _optionsGroup, listItemModel, message.SearchText);
            SearchAssistant.AddGroup(this, _validityPeriodGroup, listItemModel, message.SearchText);
            SearchAssistant.AddGroup(this, _limitsGroup, listItemModel, message.SearchText);
            SearchAssistant.AddGroup(this, _smsEventsGroup, listItemModel, message.SearchText);

            foreach (var smsForward in SmsForwards)
            {
                // Because the header text is part of the searched string, matching uses it too.
                // With header "{caption}  1/4" and item text "123", the string is "{caption}  1/4
                // -> 123", so searching for "1/4" matches every forward.
                var itemToAdd = String.Join(" -> ", SmsForwardHeaderText, smsForward.ToSearchString());
                if (itemToAdd.ToLower().Contains(message.SearchText.ToLower()))
                {
                    listItemModel.SearchedElements.Add(new SearchedElement
                    {
                        Item = smsForward,
                        Message = itemToAdd,
                        ViewModel = this
                    });
                }
            }

            foreach (var smsNotification in SmsNotifications)
            {
                var itemToAdd = String.Join(" -> ", SmsNotificationsHeaderText, smsNotification.ToSearchString());
                if (itemToAdd.ToLower().Contains(message.SearchText.ToLower()))
                {
                    listItemModel.SearchedElements.Add(new SearchedElement
                    {
                        Item = smsNotification,
                        Message = itemToAdd,
                        ViewModel = this
                    });
                }
            }

            foreach (var smsMessage in SmsMessagesCustom)
            {
                var itemToAdd = String.Join(" -> ", SmsMessagesCustomHeaderText, smsMessage.ToSearchString());
                if (itemToAdd.ToLower().Contains(message.SearchText.ToLower()))
                {
                    listItemModel.SearchedElements.Add(new SearchedElement
                    {
                        Item = smsMessage,
                        Message = itemToAdd,
                        ViewModel = this
                    });
                }
            }

            // Allowed numbers are searched only while that restriction kind is selected, matching
            // when the list is shown at all.
            if (IsAuthorizedPhoneNumbers)
            {
                foreach (var authorizedPhone in AuthorizedPhoneNumbers)
                {
                    var itemToAdd = String.Join(" -> ", AuthorizedPhoneNumbersHeaderText,
                        authorizedPhone.ToSearchString());
                    if (itemToAdd.ToLower().Contains(message.SearchText.ToLower()))
                    {
                        listItemModel.SearchedElements.Add(new SearchedElement
                        {
                            Item = authorizedPhone,
                            Message = itemToAdd,
                            ViewModel = this
                        });
                    }
                }
            }

            
            message.SearchElementsGroups.Add(listItemModel);
        }

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
        }

        /// <summary>
        /// The capacity comes from the device's SmsMessagesTotal. A null dialog result means the
        /// user cancelled, and nothing changes.
        /// </summary>
        public async void AddSmsMessageCustomCommand()
        {
            if (SmsMessagesCustom.Count >= _context.ObservableDevice.Counts.SmsMessagesTotal)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(
                    Resource.AllSmsMessagesCustomAreOccupied)));
                return;
            }

            var addSmsCustomMessageDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddSmsMessageCustomDialogViewModel>();
            addSmsCustomMessageDialogViewModel.Title = Resource.AddSmsCustomMessage;
            var result = await _navigationService.Navigate(addSmsCustomMessageDialogViewModel);
            if (result == null)
            {
                return;
            }

            SmsMessagesCustom.Add(result);
            AddedItem = true;
            // Selecting the new last item also clears the selection in the other lists through the
            // SelectedIndex setters.
            SelectedIndexSmsMessage = SmsMessagesCustom.Count - 1;
            // Appends the new text to every event combo. Because the message goes at the end,
            // existing combo selections keep their indices.
            UpdateComboBoxItems();
        }

        /// <summary>
        /// The dialog receives the existing item as its parameter. The result's text is then copied
        /// onto that same instance, so the list keeps its object and its position.
        /// </summary>
        public async void EditSmsMessageCustomCommand(object element)
        {
            if (!(element is SmsCustomMessageModel item))
            {
                return;
            }

            var editingItemIndex = SmsMessagesCustom.IndexOf(item);
            var addSmsCustomMessageDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddSmsMessageCustomDialogViewModel>();
            addSmsCustomMessageDialogViewModel.Title = Resource.EditSmsCustomMessage;
            var result = await _navigationService.Navigate(addSmsCustomMessageDialogViewModel,
                SmsMessagesCustom[editingItemIndex]);
            if (result == null)
            {
                return;
            }

            SmsMessagesCustom[editingItemIndex].Message = result.Message;
            // Refreshes every combo so the edited text appears at the same position; selections
            // are unchanged because no index moved.
            UpdateComboBoxItems();
        }

        /// <summary>
        /// Asks once for the whole selection and then removes each item without a further prompt.
        /// Every event combo is re-indexed afterwards so its choice still points at the same
        /// message text where possible.
        /// </summary>
        public async void RemoveSmsMessageCustomCommand(object elements)
        {
            var models = ((IEnumerable) elements).Cast<SmsCustomMessageModel>().ToArray();
            var removedIndexes = new List<int>();
            if (models.Length > 0)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var removeResult = await _navigationService.Navigate(vm, models.Length);
                if (!removeResult)
                {
                    return;
                }

                // These positions are taken before anything is removed, because IndexOf returns -1
                // afterwards. They are 1-based to line up with combo items, where item 0 is
                // "none". For example, removing the second message records 2.
                removedIndexes = models.Select(m => SmsMessagesCustom.IndexOf(m) + 1).ToList();
                foreach (var smsMessage in models)
                {
                    await RemoveSmsMessageCustomCommand(smsMessage, false);
                }
            }

            // Runs with an empty list when nothing was selected, which only rebuilds the combo
            // items without shifting any choice.
            UpdateComboBoxItems(removedIndexes);
        }

        /// <summary>
        /// With showRemoveDialog false the removal happens without a prompt; the batch commands use
        /// that after their own single confirmation. Returns false only when the user cancels the
        /// prompt.
        /// </summary>
        public async Task<bool> RemoveSmsMessageCustomCommand(SmsCustomMessageModel smsMessage,
            bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, 1);
                if (!result)
                {
                    return false;
                }
            }

            // After the removal the selection moves to the item now at the same position, or to
            // the new last item if the removed one was last. With 3 items, removing index 2 leaves
            // a count of 2, which equals the index, so index 1 is selected; removing index 0
            // selects the item that moved up to 0.
            var currentIndex = SmsMessagesCustom.IndexOf(smsMessage);
            SmsMessagesCustom.Remove(smsMessage);
            RemovedItem = true;
            if (SmsMessagesCustom.Count > 0)
            {
                if (SmsMessagesCustom.Count == currentIndex)
                {
                    currentIndex--;
                }

                SelectedIndexSmsMessage = currentIndex;
            }
            else
            {
                SelectedIndexSmsMessage = -1;
            }

            return true;
        }

        /// <summary>
        /// Same flow as adding a custom message, bounded by the device's SmsForwards count.
        /// Forwards are not linked to the event combos, so no combo update follows.
        /// </summary>
        public async void AddSmsForwardCommand()
        {
            if (SmsForwards.Count >= _context.ObservableDevice.Counts.SmsForwards)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(
                    Resource.AllSmsForwardingsAreOccupied)));
                return;
            }

            var addSmsForwardingDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddSmsForwardDialogViewModel>();
            addSmsForwardingDialogViewModel.Title = Resource.AddSmsForwarding;
            var result = await _navigationService.Navigate(addSmsForwardingDialogViewModel);
            if (result == null)
            {
                return;
            }

            SmsForwards.Add(result);
            AddedItem = true;
            SelectedIndexSmsForward = SmsForwards.Count - 1;
        }

        /// <summary>
        /// Copies the sender and recipient back onto the existing model rather than replacing it.
        /// </summary>
        public async void EditSmsForwardCommand(object element)
        {
            if (!(element is SmsForwardModel item))
            {
                return;
            }

            var editingItemIndex = SmsForwards.IndexOf(item);
            var addSmsForwardingDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddSmsForwardDialogViewModel>();
            addSmsForwardingDialogViewModel.Title = Resource.EditSmsForwarding;
            var result =
                await _navigationService.Navigate(addSmsForwardingDialogViewModel, SmsForwards[editingItemIndex]);
            if (result == null)
            {
                return;
            }

            SmsForwards[editingItemIndex].Recipient = result.Recipient;
            SmsForwards[editingItemIndex].Sender = result.Sender;
        }

        /// <summary>
        /// A single confirmation covers the whole selection, and then each forward is removed
        /// without prompting.
        /// </summary>
        public async void RemoveSmsForwardAsyncCommand(object elements)
        {
            var models = ((IEnumerable) elements).Cast<SmsForwardModel>().ToArray();
            if (models.Length > 0)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, models.Length);
                if (!result)
                {
                    return;
                }

                foreach (var smsForward in models)
                {
                    await RemoveSmsForwardCommand(smsForward, false);
                }
            }
        }

        /// <summary>
        /// Shares the selection-after-removal rule of RemoveSmsMessageCustomCommand, including
        /// selecting -1 when the list becomes empty.
        /// </summary>
        public async Task<bool> RemoveSmsForwardCommand(SmsForwardModel smsForward, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, 1);
                if (!result)
                {
                    return false;
                }
            }

            var currentIndex = SmsForwards.IndexOf(smsForward);
            SmsForwards.Remove(smsForward);
            RemovedItem = true;
            if (SmsForwards.Count > 0)
            {
                if (SmsForwards.Count == currentIndex)
                {
                    currentIndex--;
                }

                SelectedIndexSmsForward = currentIndex;
            }
            else
            {
                SelectedIndexSmsForward = -1;
            }

            return true;
        }

        /// <summary>
        /// Bounded by the device's AuthorizedSmsPhoneNumbers count. PreparePhoneNumbers writes
        /// these numbers only while the authorized-numbers restriction is selected.
        /// </summary>
        public async void AddAuthorizedPhoneNumberCommand()
        {
            if (AuthorizedPhoneNumbers.Count >= _context.ObservableDevice.Counts.AuthorizedSmsPhoneNumbers)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(
                    Resource.AllAuthorizedNumbersAreOccupied)));
                return;
            }

            var addAuthorizedNumberDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddAuthorizedNumberDialogViewModel>();
            addAuthorizedNumberDialogViewModel.Title = Resource.AddAuthorizedPhoneNumber;
            var result = await _navigationService.Navigate(addAuthorizedNumberDialogViewModel);
            if (result == null)
            {
                return;
            }

            AuthorizedPhoneNumbers.Add(result);
            AddedItem = true;
            SelectedIndexAuthorizedNumber = AuthorizedPhoneNumbers.Count - 1;
        }

        public async void EditAuthorizedPhoneNumberCommand(object element)
        {
            if (!(element is AuthorizedPhoneNumberModel item))
            {
                return;
            }

            var editingItemIndex = AuthorizedPhoneNumbers.IndexOf(item);
            var addAuthorizedNumberDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddAuthorizedNumberDialogViewModel>();
            addAuthorizedNumberDialogViewModel.Title = Resource.EditAuthorizedPhoneNumber;
            var result = await _navigationService.Navigate(addAuthorizedNumberDialogViewModel,
                AuthorizedPhoneNumbers[editingItemIndex]);
            if (result == null)
            {
                return;
            }

            // Only the phone number is copied back onto the existing model.
            AuthorizedPhoneNumbers[editingItemIndex].PhoneNumber = result.PhoneNumber;
        }

        /// <summary>
        /// A single confirmation covers every selected number, and then each one is removed without
        /// prompting.
        /// </summary>
        public async void RemoveAuthorizedPhonesAsyncCommand(object elements)
        {
            var models = ((IEnumerable) elements).Cast<AuthorizedPhoneNumberModel>().ToArray();
            if (models.Length > 0)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, models.Length);
                if (!result)
                {
                    return;
                }

                foreach (var phone in models)
                {
                    await RemoveAuthorizedPhoneNumberCommand(phone, false);
                }
            }
        }

        /// <summary>
        /// Shares the selection-after-removal rule of the other single-item remove methods.
        /// </summary>
        public async Task<bool> RemoveAuthorizedPhoneNumberCommand(AuthorizedPhoneNumberModel phoneNumber,
            bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, 1);
                if (!result)
                {
                    return false;
                }
            }

            var currentIndex = AuthorizedPhoneNumbers.IndexOf(phoneNumber);
            AuthorizedPhoneNumbers.Remove(phoneNumber);
            RemovedItem = true;
            if (AuthorizedPhoneNumbers.Count > 0)
            {
                if (AuthorizedPhoneNumbers.Count == currentIndex)
                {
                    currentIndex--;
                }

                SelectedIndexAuthorizedNumber = currentIndex;
            }
            else
            {
                SelectedIndexAuthorizedNumber = -1;
            }

            return true;
        }

        /// <summary>
        /// A single confirmation covers all selected notifications, and then each one is removed
        /// without prompting.
        /// </summary>
        public async void RemoveSmsNotificationsCommand(object elements)
        {
            var models = ((IEnumerable) elements).Cast<SmsNotificationModel>().ToArray();
            if (models.Length > 0)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, models.Length);
                if (!result)
                {
                    return;
                }

                foreach (var smsNotification in models)
                {
                    await RemoveSmsNotificationCommand(smsNotification, false);
                }
            }
        }

        /// <summary>
        /// Removing a notification shifts later notifications down one position. SynchronizeEvents
        /// assigns bitmask bits by list position, so the recipients of later notifications move to
        /// lower bits on the next sync.
        /// </summary>
        public async Task<bool> RemoveSmsNotificationCommand(SmsNotificationModel smsNotification,
            bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var vm = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var result = await _navigationService.Navigate(vm, 1);
                if (!result)
                {
                    return false;
                }
            }

            var currentIndex = SmsNotifications.IndexOf(smsNotification);
            SmsNotifications.Remove(smsNotification);
            RemovedItem = true;
            if (SmsNotifications.Count > 0)
            {
                if (SmsNotifications.Count == currentIndex)
                {
                    currentIndex--;
                }

                SelectedIndexSmsNotification = currentIndex;
            }
            else
            {
                SelectedIndexSmsNotification = -1;
            }

            return true;
        }

        /// <summary>
        /// Bounded by the device's SmsNotifications count. The dialog result carries both the phone
        /// number and the per-event selection.
        /// </summary>
        public async void AddSmsNotificationCommand()
        {
            if (SmsNotifications.Count >= _context.ObservableDevice.Counts.SmsNotifications)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(
                    Resource.AllSmsNotificationsAreOccupied)));
                return;
            }

            var addSmsNotificationDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddSmsNotificationDialogViewModel>();
            addSmsNotificationDialogViewModel.Title = Resource.AddSmsNotification;
            var result = await _navigationService.Navigate(addSmsNotificationDialogViewModel);
            if (result == null)
            {
                return;
            }

            SmsNotifications.Add(result);
            AddedItem = true;
            SelectedIndexSmsNotification = SmsNotifications.Count - 1;
        }

        public async void EditSmsNotificationCommand(object element)
        {
            if (!(element is SmsNotificationModel item))
            {
                return;
            }

            var editingItemIndex = SmsNotifications.IndexOf(item);
            var addSmsNotificationDialogViewModel = Mvx.IoCProvider.IoCConstruct<AddSmsNotificationDialogViewModel>();
            addSmsNotificationDialogViewModel.Title = Resource.EditSmsNotification;
            // Unlike the other edit commands, this dialog is primed through InitWith and opened
            // without a parameter. The event selection and phone number are then copied back onto
            // the existing model.
            addSmsNotificationDialogViewModel.InitWith(SmsNotifications[editingItemIndex]);
            
            var result = await _navigationService.Navigate(addSmsNotificationDialogViewModel);
            if (result == null)
            {
                return;
            }

            SmsNotifications[editingItemIndex].EventsState = result.EventsState;
            SmsNotifications[editingItemIndex].PhoneNumber = result.PhoneNumber;
        }

        /// <summary>
        /// The limit controls are nested under the _isLimits checkbox, so LimitsGroup itself holds
        /// only that checkbox.
        /// </summary>
        private void InitializeGroups()
        {
            OptionsGroup.Items = new List<ListItemModel>
            {
                _isCallBeforeSendingSms,
                _isRemoveUnsentSms,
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
                _maxQuantity,
                _counterReset,
                _isCyclicTestsSendToServer,
                _isEventsSentToServer,
                _isEventsSentToUser,
                _isAnswersForSMSCommands
            };
            LimitsGroup.Items = new List<ListItemModel>
            {
                _isLimits
            };
        }

        private void AddActions()
        {
            // Shows or hides every limit control to match the checkbox. These actions are assigned
            // rather than added, so calling AddActions on each Initialize replaces them instead of
            // stacking duplicates.
            _isLimits.ChangeStateAction = () =>
            {
                _isCyclicTestsSendToServer.IsVisible = _isLimits.Checked;
                _isEventsSentToServer.IsVisible = _isLimits.Checked;
                _isEventsSentToUser.IsVisible = _isLimits.Checked;
                _isAnswersForSMSCommands.IsVisible = _isLimits.Checked;
                _maxQuantity.IsVisible = _isLimits.Checked;
                _counterReset.IsVisible = _isLimits.Checked;
            };

            // Raises changes for the list height and the visibility flag, because both are derived
            // from _restrictionKind.
            _restrictionKind.ChangeStateAction = () =>
            {
                RaisePropertyChanged(() => AuthorizedListHeight);
                RaisePropertyChanged(() => IsAuthorizedPhoneNumbers);
            };
        }

        /// <summary>
        /// Runs for each new configuration and reads everything from the current context's
        /// configuration. InitializeCollections must run before the list loaders, because they add
        /// to the fresh collections. InitializeSmsCustomMessages must run before
        /// InitializeSmsNotifications, because it rebuilds the event combo tree.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            var maxQuantity = ((DwordParam) _memoryMapService.GetParam<CpxSmsLimitsMaxQuantity>(config)).Value;
            // A stored maximum of 0 is shown as the parameter's default instead.
            _maxQuantity.Value = maxQuantity == 0 ? CpxSmsLimitsMaxQuantity.Default : maxQuantity;
            // The stored counter reset is converted to minutes. A value above 0 turns the limits
            // checkbox on; a value of 0 leaves it off and loads the default reset time into the
            // picker so it still shows a usable value.
            var counterResetTime =
                Converters.TenMilisecondsToMinutes(((DwordParam) _memoryMapService.GetParam<CpxSmsLimitsCounterReset>(config)).Value);
            _isLimits.Checked = counterResetTime > 0;
            if (counterResetTime == 0)
            {
                counterResetTime = Converters.TenMilisecondsToMinutes(CpxSmsLimitsCounterReset.Default);
            }

            _counterReset.LoadValueFrom(counterResetTime);

            // The actions are attached after _isLimits.Checked is set here.
            AddActions();

            // Five flags of the global options parameter belong to this screen; UpdateContext
            // writes the same five back into that parameter.
            var cpxOptionsParameter = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            _isCyclicTestsSendToServer.Checked = cpxOptionsParameter.IsCyclicTestsSendToServer;
            _isEventsSentToServer.Checked = cpxOptionsParameter.IsEventsSentToServer;
            _isEventsSentToUser.Checked = cpxOptionsParameter.IsEventsSentToUser;
            _isAnswersForSMSCommands.Checked = cpxOptionsParameter.IsCommandAnswers;
            _isRemoveUnsentSms.Checked = cpxOptionsParameter.FlushSmsFifoOnDisarm;

            var usersSmsSmartphoneParameter = _memoryMapService.GetParam<CpxUsersSmsSmartPhone>(config);
            _isCallBeforeSendingSms.Checked = usersSmsSmartphoneParameter.ClipEnabled;

            //Periods
            var cycleTestSentToServerPeriod =
                ((StrParamBase) _memoryMapService.GetParam<CpxSmsPeriodCyclicTestsSendToServer>(config)).Value.ToUInt();
            // Each period is stored as a decimal string, parsed to an unsigned number and matched
            // against the combo items as an SmsPeriodType. UpdateContext stores the selected
            // item's integer value back as a string.
            _testsSentToServerPeriodically.SelectedItem =
                _testsSentToServerPeriodically.ComboBoxItems.FirstOrDefault(e =>
                    (SmsPeriodType) e == (SmsPeriodType) cycleTestSentToServerPeriod);
            var eventsSentToServerPeriod =
                ((StrParamBase) _memoryMapService.GetParam<CpxSmsPeriodEventsSentToServer>(config)).Value.ToUInt();
            _eventsSentToServerPeriod.SelectedItem =
                _eventsSentToServerPeriod.ComboBoxItems.FirstOrDefault(e =>
                    (SmsPeriodType) e == (SmsPeriodType) eventsSentToServerPeriod);
            var eventsSentToUserPeriod =
                ((StrParamBase) _memoryMapService.GetParam<CpxSmsPeriodEventsSentToUser>(config)).Value.ToUInt();
            _eventsSentToUserPeriod.SelectedItem =
                _eventsSentToUserPeriod.ComboBoxItems.FirstOrDefault(e =>
                    (SmsPeriodType) e == (SmsPeriodType) eventsSentToUserPeriod);
            var commandAnswersPeriod =
                ((StrParamBase) _memoryMapService.GetParam<CpxSmsPeriodCommandAnswers>(config)).Value.ToUInt();
            _answersForSMSCommandsPeriod.SelectedItem =
                _answersForSMSCommandsPeriod.ComboBoxItems.FirstOrDefault(e =>
                    (SmsPeriodType) e == (SmsPeriodType) commandAnswersPeriod);

            InitializeCollections();
            InitializeSmsForward(message);
            InitializePhoneNumbers(message);
            InitializeSmsCustomMessages(message);
            InitializeSmsNotifications(message);
        }

        /// <summary>
        /// Slots whose recipient is empty are skipped, so gaps disappear. For example, slots [R1,
        /// empty, R3] load as two forwards, and PrepareSmsForward later writes them to slots 0 and
        /// 1.
        /// </summary>
        private void InitializeSmsForward(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            SmsForwards.Clear();
            for (int i = 0; i < _context.CurrentContext.Counts.SmsForwards; i++)
            {
                var sender = ((StrParamBase) _memoryMapService.GetParam<CpxSmsForwardSender>(config, i)).Value;
                var recipient = ((StrParamBase) _memoryMapService.GetParam<CpxSmsForwardRecipient>(config, i)).Value;
                if (recipient != string.Empty)
                {
                    SmsForwards.Add(new SmsForwardModel
                    {
                        Recipient = recipient,
                        Sender = sender
                    });
                }
            }
        }

        /// <summary>
        /// Starts from the "All" restriction and changes it only when a slot holds something other
        /// than an empty string or "B". A slot holding "A" selects Anyone and stops reading. Any
        /// other value selects AuthorizedNumbers and is added to the list.
        /// </summary>
        private void InitializePhoneNumbers(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            AuthorizedPhoneNumbers.Clear();
            _restrictionKind.SelectedItem =
                _restrictionKind.ComboBoxItems.Single(e => (RestrictionKind) e == RestrictionKind.All);
            for (int i = 0; i < _context.ObservableDevice.Counts.AuthorizedSmsPhoneNumbers; i++)
            {
                var phoneNumber = ((StrParamBase) _memoryMapService.GetParam<CpxAuthorizedSmsPhoneNumbers>(config, i)).Value;
                if (phoneNumber == "B" || phoneNumber == string.Empty)
                {
                    continue;
                }

                if (phoneNumber == "A")
                {
                    _restrictionKind.SelectedItem =
                        _restrictionKind.ComboBoxItems.Single(e => (RestrictionKind) e == RestrictionKind.Anyone);

                    // Returning here stops the loop, so slots after an "A" are never read.
                    return;
                }

                _restrictionKind.SelectedItem =
                    _restrictionKind.ComboBoxItems.Single(e => (RestrictionKind) e == RestrictionKind.AuthorizedNumbers);
                AuthorizedPhoneNumbers.Add(new AuthorizedPhoneNumberModel
                {
                    PhoneNumber = phoneNumber
                });
            }
        }

        /// <summary>
        /// Slot i's number becomes a notification only if it is non-empty. Its event selection is
        /// rebuilt from bit i of each SMS event's recipient mask.
        /// </summary>
        private void InitializeSmsNotifications(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            SmsNotifications.Clear();
            for (int i = 0; i < _context.ObservableDevice.Counts.SmsNotifications; i++)
            {
                var phoneNumber = ((StrParamBase) _memoryMapService.GetParam<CpxSmsPhoneNumber>(config, i)).Value;
                if (!string.IsNullOrEmpty(phoneNumber))
                {
                    var smsNotificationEventsState = new DeviceEventsSelectionList();
                    for (int j = 0; j < AllEventGroups.Count; j++)
                    {
                        var group = AllEventGroups.ElementAt(j);
                        foreach (var monitoringEvent in GetMonitoringEvents(group))
                        {
                            if (!monitoringEvent.IsSmsNotificationEvent)
                            {
                                continue;
                            }
                            
                            // Bit i of SmsNumber marks slot i as a recipient. For slot 2 the mask
                            // is 4, so an SmsNumber of 5 (binary 101) selects the event for slots
                            // 0 and 2 but not slot 1.
                            var value = (monitoringEvent.SmsNumber & (1 << i)) > 0;
                            // The same device event can come from more than one group, so the
                            // later value overwrites the earlier one instead of making Add throw.
                            if (smsNotificationEventsState.ContainsKey(monitoringEvent.DeviceEvent.Id))
                            {
                                smsNotificationEventsState[monitoringEvent.DeviceEvent.Id] = value;
                            }
                            else
                            {
                                smsNotificationEventsState.Add(monitoringEvent.DeviceEvent.Id, value);
                            }
                        }
                    }

                    SmsNotifications.Add(new SmsNotificationModel
                    {
                        EventsState = smsNotificationEventsState,
                        PhoneNumber = phoneNumber
                    });
                }
            }
        }

        /// <summary>
        /// Rebuilds the event combo tree and then reloads the custom messages. Empty slots before a
        /// used slot are kept as empty messages, so list position i matches memory slot i and the
        /// stored text indices stay valid.
        /// </summary>
        private void InitializeSmsCustomMessages(NewConfigurationMessage message)
        {
            ((ListItemModel)SmsEventsGroup).Items = GetSmsEventsGroups().Cast<ListItemModel>().ToList();

            //rebuild list with empty placeholders
            var currentIndex = -1;
            // For slots [empty, X, empty, Y], the loop adds an empty message at 0 and X at 1 when
            // i is 1, then an empty message at 2 and Y at 3 when i is 3. Empty slots after the
            // last used one are not added.
            for (var i = 0; i < _context.ObservableDevice.Counts.SmsMessagesTotal; i++)
            {
                var smsMessage = _memoryMapService.GetParam<CpxSmsMessage>(_context.CurrentContext.Config, i);
                if (!string.IsNullOrEmpty(smsMessage.Value))
                {
                    currentIndex++;
                    for (; currentIndex < i; currentIndex++)
                    {
                        SmsMessagesCustom.Add(new SmsCustomMessageModel()
                        {
                            Message = string.Empty
                        });
                    }

                    SmsMessagesCustom.Add(new SmsCustomMessageModel()
                    {
                        Message = smsMessage.Value
                    });
                }
            }

            // Fills every combo with "none" plus the loaded messages before the stored selections
            // are applied.
            UpdateComboBoxItems();
            // Maps each SMS event's device event to its model. If two models share a device
            // event, the later one is kept.
            var eventsDictionary = new Dictionary<MonitoringEventBase, CpxMonitoringEventModel>();
            foreach (var item in AllEventGroups)
            {
                foreach (var monitoringEvent in GetMonitoringEvents(item))
                {
                    eventsDictionary[monitoringEvent.DeviceEvent] = monitoringEvent;
                }
            }
            foreach (var comboBox in ((ListItemModel)SmsEventsGroup).Items
                .OfType<GroupExpanderListItemModel>().SelectMany(GetComboBoxes))
            {
                // A combo that covers several events takes its stored text index from the first
                // event in its ExtraData.
                var monitoringEvent = (comboBox.ExtraData as IEnumerable<MonitoringEventBase>)?.FirstOrDefault();

                var textIndex = eventsDictionary[monitoringEvent].SmsTextIndex;
                // A stored index beyond the combo's items falls back to "none". For example, with
                // 3 messages the combo has 4 items, so a stored index of 5 selects item 0.
                comboBox.SelectedItem = textIndex >= comboBox.ComboBoxItems.Count
                    ? comboBox.ComboBoxItems.First()
                    : comboBox.ComboBoxItems[textIndex];
            }
        }

        /// <summary>
        /// Writes the forwards to slots 0 through count-1 in list order, then clears the sender and
        /// recipient of every remaining slot up to the device's capacity.
        /// </summary>
        private void PrepareSmsForward(IDevice device)
        {
            var config = device.Config;
            int i;
            for (i = 0; i < SmsForwards.Count; i++)
            {
                var smsNo = SmsForwards.ElementAt(i);
                _memoryMapService.SetParam<CpxSmsForwardSender>(config, smsNo.Sender, i);
                _memoryMapService.SetParam<CpxSmsForwardRecipient>(config, smsNo.Recipient, i);
            }

            for (; i < device.Counts.SmsForwards; i++)
            {
                _memoryMapService.SetParam<CpxSmsForwardSender>(config, string.Empty, i);
                _memoryMapService.SetParam<CpxSmsForwardRecipient>(config, string.Empty, i);
            }
        }

        /// <summary>
        /// Notifications are written compactly in list order, and the remaining slots are cleared.
        /// Their positions match the bits SynchronizeEvents assigns.
        /// </summary>
        private void PrepareSmsNotifications(IDevice device)
        {
            var config = device.Config;
            int i = 0;
            foreach (var smsNotification in SmsNotifications)
            {
                _memoryMapService.SetParam<CpxSmsPhoneNumber>(config, smsNotification.PhoneNumber, i);
                i++;
            }

            for (; i < _context.ObservableDevice.Counts.SmsNotifications; i++)
            {
                _memoryMapService.SetParam<CpxSmsPhoneNumber>(config, string.Empty, i);
            }
        }

        /// <summary>
        /// The encoding mirrors InitializePhoneNumbers. "All" clears every slot. AuthorizedNumbers
        /// writes the numbers and fills the rest with "B". Anyone writes "A" to slot 0 and "B" to
        /// the rest.
        /// </summary>
        private void PreparePhoneNumbers(IDevice device)
        {
            var config = device.Config;
            switch (_restrictionKind.SelectedItem)
            {
                // The type pattern does not match a null selection, so nothing is written when no
                // restriction kind is selected.
                case RestrictionKind kind:
                    switch (kind)
                    {
                        case RestrictionKind.All:
                            for (int i = 0; i < _context.CurrentContext.Counts.AuthorizedSmsPhoneNumbers; i++)
                            {
                                _memoryMapService.SetParam<CpxAuthorizedSmsPhoneNumbers>(config, string.Empty, i);
                            }

                            break;
                        case RestrictionKind.AuthorizedNumbers:
                        {
                            int i = 0;
                            for (; i < AuthorizedPhoneNumbers.Count; i++)
                            {
                                var phoneNo = AuthorizedPhoneNumbers.ElementAt(i);
                                _memoryMapService.SetParam<CpxAuthorizedSmsPhoneNumbers>(config, phoneNo.PhoneNumber, i);
                            }

                            for (; i < _context.CurrentContext.Counts.AuthorizedSmsPhoneNumbers; i++)
                            {
                                _memoryMapService.SetParam<CpxAuthorizedSmsPhoneNumbers>(config, "B", i);
                            }

                            break;
                        }
                        case RestrictionKind.Anyone:
                            _memoryMapService.SetParam<CpxAuthorizedSmsPhoneNumbers>(config, "A", 0);
                            for (int i = 1; i < _context.CurrentContext.Counts.AuthorizedSmsPhoneNumbers; i++)
                            {
                                _memoryMapService.SetParam<CpxAuthorizedSmsPhoneNumbers>(config, "B", i);
                            }

                            break;
                    }

                    break;
            }
        }

        /// <summary>
        /// Messages are written in list order, including the empty placeholders kept by
        /// InitializeSmsCustomMessages, so combo item k still refers to slot k-1. Slots after the
        /// list are cleared.
        /// </summary>
        private void PrepareSmsMessagesCustom(IDevice device)
        {
            var config = device.Config;
            int i = 0;
            foreach (var smsMessage in SmsMessagesCustom)
            {
                _memoryMapService.SetParam<CpxSmsMessage>(config, smsMessage.Message, i);
                i++;
            }

            for (; i < _context.ObservableDevice.Counts.SmsMessagesTotal; i++)
            {
                _memoryMapService.SetParam<CpxSmsMessage>(config, string.Empty, i);
            }
        }
        
        /// <summary>
        /// Refreshes the combo items first so their indices match the current messages. It then
        /// resets the SMS fields of every event, including IsUserSms, and rebuilds the text index
        /// and the recipient mask for each SMS event from the combos and notifications.
        /// </summary>
        public void SynchronizeEvents()
        {
            UpdateComboBoxItems();
            var allMonitoringEvents = new List<CpxMonitoringEventModel>();
            foreach (var group in AllEventGroups)
            {
                // The mask is rebuilt with OR below, so clearing first is needed to drop
                // recipients that were removed.
                ClearMonitoringEventGroup(group);
                allMonitoringEvents.AddRange(GetMonitoringEvents(group));
            }

            var dictionary = GetEventsDictionary();
            foreach (var monitoringEvent in allMonitoringEvents)
            {
                if (!monitoringEvent.IsSmsNotificationEvent)
                {
                    continue;
                }
                
                // An event covered by no combo gets text index 0, which means "none". When several
                // combos cover the same event, the first combo's selected index is used.
                byte smsTextIndex = 0;
                var deviceEvent = monitoringEvent.DeviceEvent;
                if (dictionary.ContainsKey(deviceEvent))
                {
                    var comboBoxes = dictionary[deviceEvent];
                    smsTextIndex = (byte) (comboBoxes?[0].SelectedIndex ?? 0);
                }

                monitoringEvent.SmsTextIndex = smsTextIndex;
                // Notification i sets bit i. If notifications 0 and 2 select the event, the mask
                // becomes 1 | 4 = 5.
                for (int i = 0; i < SmsNotifications.Count; i++)
                {
                    if (SmsNotifications[i].EventsState.Selected(deviceEvent))
                    {
                        monitoringEvent.SmsNumber = (ushort) (monitoringEvent.SmsNumber | (1 << i));
                    }
                }
            }
        }

        /// <summary>
        /// Inverts the combos' ExtraData into a map from each device event to every combo that
        /// covers it. A grouped combo appears under each of its events, and combos without event
        /// data are skipped. The combos are visited depth-first in list order, which fixes which
        /// combo comes first for SynchronizeEvents.
        /// </summary>
        private Dictionary<MonitoringEventBase, List<ComboBoxListItemModel>> GetEventsDictionary()
        {
            var dictionary = new Dictionary<MonitoringEventBase, List<ComboBoxListItemModel>>();
            foreach (var comboBox in ((ListItemModel)SmsEventsGroup).Items
                .OfType<GroupExpanderListItemModel>().SelectMany(GetComboBoxes))
            {
                var events =
                    (comboBox.ExtraData as IEnumerable<MonitoringEventBase>);
                if (events == null)
                {
                    continue;
                }

                foreach (var monitoringEvent in events)
                {
                    if (!dictionary.ContainsKey(monitoringEvent))
                    {
                        dictionary[monitoringEvent] = new List<ComboBoxListItemModel> {comboBox};
                    }
                    else
                    {
                        dictionary[monitoringEvent].Add(comboBox);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Recurses through all subgroups and resets SMS fields only on Cpx event models; other
        /// event types are left unchanged.
        /// </summary>
        private void ClearMonitoringEventGroup(MonitoringEventGroupModel monitoringEventGroup)
        {
            foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
            {
                if (monitoringEvent is CpxMonitoringEventModel cpxEvent)
                {
                    cpxEvent.SmsNumber = 0;
                    cpxEvent.SmsTextIndex = 0;
                    cpxEvent.IsUserSms = false;
                }
            }

            foreach (var groupModel in monitoringEventGroup.SubGroups)
            {
                ClearMonitoringEventGroup(groupModel);
            }
        }

        /// <summary>
        /// Writes everything on this screen into the given device's configuration. The option
        /// parameters are read, changed and written back, so fields they hold that this screen does
        /// not edit keep their values.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var config = device.Config;
            var options = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            options.IsCyclicTestsSendToServer = _isCyclicTestsSendToServer.Checked;
            options.IsEventsSentToServer = _isEventsSentToServer.Checked;
            options.IsEventsSentToUser = _isEventsSentToUser.Checked;
            options.IsCommandAnswers = _isAnswersForSMSCommands.Checked;
            options.FlushSmsFifoOnDisarm = _isRemoveUnsentSms.Checked;
            _memoryMapService.SetParam(config, options);
            var userSmsSmartPhone = _memoryMapService.GetParam<CpxUsersSmsSmartPhone>(config);
            userSmsSmartPhone.ClipEnabled = _isCallBeforeSendingSms.Checked;
            _memoryMapService.SetParam(config, userSmsSmartPhone);
            // Each selected period is stored as its integer value in decimal text, which
            // Initialize parses back with ToUInt.
            _memoryMapService.SetParam<CpxSmsPeriodCyclicTestsSendToServer>(config,
                ((int) _testsSentToServerPeriodically.SelectedItem).ToString());
            _memoryMapService.SetParam<CpxSmsPeriodEventsSentToServer>(config,
                ((int) _eventsSentToServerPeriod.SelectedItem).ToString());
            _memoryMapService.SetParam<CpxSmsPeriodEventsSentToUser>(config,
                ((int) _eventsSentToUserPeriod.SelectedItem).ToString());
            _memoryMapService.SetParam<CpxSmsPeriodCommandAnswers>(config,
                ((int) _answersForSMSCommandsPeriod.SelectedItem).ToString());
            _memoryMapService.SetParam<CpxSmsLimitsMaxQuantity>(config, (uint) _maxQuantity.Value);
            // The picker's minutes are converted back to the stored unit and written while the
            // limits checkbox is checked; otherwise 0 is written.
            var valueCounterReset = _counterReset.SelectedValueInCustomValueType.Value;
            _memoryMapService.SetParam<CpxSmsLimitsCounterReset>(config,
                _isLimits.Checked ? (uint) Converters.MinutesToTenMiliseconds(valueCounterReset) : 0u);
            // The lists are written last, each one compacting its items and clearing or padding
            // the slots after them.
            PrepareSmsForward(device);
            PreparePhoneNumbers(device);
            PrepareSmsMessagesCustom(device);
            PrepareSmsNotifications(device);
            _logger.Info($"{this} updated context");
        }

        /// <summary>
        /// Collects SMS events depth-first from the group and all its subgroups. Cast throws if any
        /// SMS event is not a CpxMonitoringEventModel.
        /// </summary>
        private IList<CpxMonitoringEventModel> GetMonitoringEvents(MonitoringEventGroupModel monitoringEventGroup)
        {
            var list = monitoringEventGroup.MonitoringEvents.Where(x => x.IsSmsNotificationEvent).Cast<CpxMonitoringEventModel>().ToList();
            foreach (var model in monitoringEventGroup.SubGroups)
            {
                list.AddRange(GetMonitoringEvents(model));
            }

            return list;
        }

        /// <summary>
        /// Builds one expander per top-level event group and drops groups that end up with no
        /// items. Parent extra info is refreshed only after every combo has been created, once each
        /// one's parents exist.
        /// </summary>
        private ICollection<GroupExpanderListItemModel> GetSmsEventsGroups()
        {
            _comboBoxesWithActions.Clear();

            List<GroupExpanderListItemModel> allSmsEventsGroups = new List<GroupExpanderListItemModel>();
            foreach (var monitoringEventGroup in AllEventGroups)
            {
                var groupDevice = new GroupExpanderListItemModel
                {
                    Id = (int) monitoringEventGroup.Id,
                    Text = monitoringEventGroup.Name,
                    Info = monitoringEventGroup.DescriptionForNotifications
                };

                AddSubGroupsAndEvents(groupDevice, monitoringEventGroup);
                if (groupDevice.Items.Count > 0)
                {
                    allSmsEventsGroups.Add(groupDevice);
                }
            }

            foreach (var comboBoxListItemModel in _comboBoxesWithActions)
            {
                UpdateParentExtraInfo(comboBoxListItemModel);
            }

            return allSmsEventsGroups;
        }

        /// <summary>
        /// Replaces every combo's items with its original first item ("none") followed by the
        /// current message texts. It then reselects by index, shifting the index down by the number
        /// of removed positions at or before it. An index that falls out of range resets to "none".
        /// </summary>
        private void UpdateComboBoxItems(IEnumerable<int> removedIndexes = default)
        {
            var index = 0;
            foreach (var comboBox in ((ListItemModel)SmsEventsGroup).Items
                .OfType<GroupExpanderListItemModel>().SelectMany(GetComboBoxes))
            {
                // The old selection is found by value. A selection missing from the items gives
                // -1, which resolves to "none" below.
                var oldItem = comboBox.ComboBoxItems.IndexOf(comboBox.SelectedItemObservable);
                var removed = removedIndexes == null ? 0 : removedIndexes.Count(i => i <= oldItem);
                comboBox.ComboBoxItems = comboBox.ComboBoxItems.Take(1)
                    .Concat(SmsMessagesCustom.Select(m => m.Message))
                    .ToList();
                // Messages [a, b, c] with c selected at index 3: removing b records 2, one removed
                // index is at or before 3, and the new index 2 is c in [none, a, c].
                var selectionIndex = removedIndexes != null && removedIndexes.Contains(oldItem)
                    ? 0
                    : oldItem - removed >= 0 && oldItem - removed < comboBox.ComboBoxItems.Count
                    ? oldItem - removed
                    : 0;
                comboBox.SelectedIndex = selectionIndex;
                comboBox.SelectedItem = comboBox.ComboBoxItems[selectionIndex];
                index += 1;
            }
        }

        /// <summary>
        /// Each time the view appears, recomputes the text and visibility of combos tied to a
        /// single monitoring event. Only the non-auto-number branch of AddSubGroupsAndEvents sets
        /// MonitoringEvent, so other combos keep their texts.
        /// </summary>
        public override void ViewAppeared()
        {
            base.ViewAppeared();
            foreach (var comboBox in ((ListItemModel) SmsEventsGroup).Items
                .OfType<GroupExpanderListItemModel>().SelectMany(GetComboBoxes))
            {
                if (comboBox is ComboBoxMonitoringItemModel monitoringComboBox &&
                    monitoringComboBox.MonitoringEvent != null)
                {
                    //fix of parent's visibility
                    var text =
                        _monitoringHelper.GetMonitoringEventControlName(monitoringComboBox.MonitoringEvent, false,
                            out var isVisible);
                   
                    monitoringComboBox.Text = text;
                    monitoringComboBox.IsVisibleExpanded = isVisible;
                    monitoringComboBox.IsVisible = isVisible;
                }
            }
        }

        /// <summary>
        /// Flattens the expander tree depth-first in item order. UpdateComboBoxItems,
        /// GetEventsDictionary and InitializeSmsCustomMessages all rely on this order.
        /// </summary>
        private IList<ComboBoxListItemModel> GetComboBoxes(GroupExpanderListItemModel group)
        {
            var result = new List<ComboBoxListItemModel>();
            GetComboBoxes(group, ref result);
            return result;
        }

        private void GetComboBoxes(GroupExpanderListItemModel group, ref List<ComboBoxListItemModel> result)
        {
            foreach (var item in group.Items)
            {
                if (item is GroupExpanderListItemModel subGroup)
                {
                    GetComboBoxes(subGroup, ref result);
                }
                else if (item is ComboBoxListItemModel comboBoxItemModel)
                {
                    result.Add(comboBoxItemModel);
                }
            }
        }

        /// <summary>
        /// Builds the combo tree in one of two layouts, depending on whether the device supports
        /// message auto-numbering. With auto-numbering, each subgroup becomes a single combo
        /// covering all of its device events instead of a nested expander. Without it, subgroups
        /// become nested expanders and are kept only if they end up with items.
        /// </summary>
        private void AddSubGroupsAndEvents(
            ListItemModel mainGroup,
            MonitoringEventGroupModel monitoringEventGroup)
        {
            foreach (var subGroup in monitoringEventGroup.SubGroups)
            {
                if (_context.CurrentContext.Properties.Support.SmsMessageAutoNumber)
                {
                    var deviceEvents = subGroup.GetDeviceEvents();
                    if (deviceEvents.Count() > 0)
                    {
                        var comboBox = new ComboBoxMonitoringItemModel
                        {
                            Id = (int) subGroup.Id,
                            Text = subGroup.Name,
                            ExtraData = deviceEvents,
                            Parent = mainGroup
                        };
                        comboBox.ChangeStateActionWithCaller += UpdateParentExtraInfo;
                        comboBox.ComboBoxItems = new List<object>()
                        {
                            Resource.None
                        };
                        mainGroup.Items.Add(comboBox);
                        _comboBoxesWithActions.Add(comboBox);
                    }
                }
                else
                {
                    var smsEventsGroup = new GroupExpanderListItemModel
                    {
                        Id = (int) subGroup.Id,
                        Text = subGroup.Name,
                        Parent = mainGroup,
                    };
                    AddSubGroupsAndEvents(smsEventsGroup, subGroup);
                    if (smsEventsGroup.Items.Count > 0)
                        mainGroup.Items.Add(smsEventsGroup);
                }
            }

            foreach (var monitoringEvent in monitoringEventGroup.MonitoringEvents)
            {
                if (monitoringEvent.IsSmsNotificationEvent)
                {
                    var deviceEvent = monitoringEvent.DeviceEvent;
                    var comboBox = new ComboBoxMonitoringItemModel
                    {
                        Id = (int) deviceEvent.Id,
                        Text = monitoringEvent.Name,
                        ExtraData = new List<MonitoringEventBase> {monitoringEvent.DeviceEvent},
                        Parent = mainGroup
                    };
                    comboBox.ChangeStateActionWithCaller += UpdateParentExtraInfo;
                    comboBox.ComboBoxItems = new List<object>()
                    {
                        Resource.None,
                    };
                    
                    if (_context.CurrentContext.Properties.Support.SmsMessageAutoNumber)
                    {
                        // A grouped event's combo also covers the plain Event of the same event
                        // type in this group, so one choice applies to both. First throws if no
                        // such plain event exists.
                        if (monitoringEvent.MonitoringGroupType == MonitoringGroupType.EventGrouped)
                        {
                            var normalMonitoringEvent = monitoringEventGroup.MonitoringEvents.ToList()
                                .First(e => e.DeviceEvent.EventType == monitoringEvent.DeviceEvent.EventType &&
                                            e.MonitoringGroupType == MonitoringGroupType.Event);
                            comboBox.ExtraData = new List<MonitoringEventBase>() {deviceEvent, normalMonitoringEvent.DeviceEvent};
                        }

                        // Only None and EventGrouped types are placed in the list, under their
                        // grouped names. Combos for other types are still created and tracked but
                        // are not shown.
                        if (monitoringEvent.MonitoringGroupType == MonitoringGroupType.None ||
                            monitoringEvent.MonitoringGroupType == MonitoringGroupType.EventGrouped)
                        {
                            comboBox.Text = monitoringEvent.NameGrouped;
                            mainGroup.Items.Add(comboBox);
                        }
                    }
                    else
                    {
                        // The "{1}" placeholder is replaced by the event's number; for example, a
                        // name "Zone {1}" with event number 7 becomes "Zone 7".
                        var text = monitoringEvent.Name.Replace("{1}", $"{monitoringEvent.DeviceEvent.EventNumber}");
                        comboBox.Text = text;
                        comboBox.MonitoringEvent = monitoringEvent;
                        mainGroup.Items.Add(comboBox);
                    }
                    _comboBoxesWithActions.Add(comboBox);
                }
            }
        }

        /// <summary>
        /// Passes the predicate "an item other than none is selected" to the shared expander
        /// helper. Combos call this whenever their selection changes, and GetSmsEventsGroups calls
        /// it once after the build.
        /// </summary>
        private void UpdateParentExtraInfo(ListItemModel sender)
        {
            WindowHelper.Expander.UpdateParentExtraInfo(sender, cb => cb.SelectedIndex > 0);
        }
    }
}
