/*
 * Shows and edits which status readings are sent with each test and each event, along with the
 * Contact ID account settings of the loaded configuration. Messenger subscriptions drive it: a new
 * configuration message loads checkbox states and hex account numbers from the memory map,
 * validate and search messages report on its list items, and temp file messages record and restore
 * which account numbers were left unset. RefreshPartitions keeps one partition account field per
 * device partition and runs on the GUI thread both during loading and each time the view appears.
 * UpdateContext writes the edited state back into a device config and skips account numbers that
 * fail validation unless told not to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross.Plugin.Messenger;
using Resource=Application.Core.Resources.Resource;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class EventsModifiersViewModel : BaseViewModel, IContextUpdater
    {
        #region Fields

        private readonly IMemoryMapService _memoryMapService;
        private readonly IDataContext _context;

        #region Group

        /// <summary>
        /// Each group is a top-level section of the page. Its Items are filled in InitializeGroups,
        /// and Search walks these same instances.
        /// </summary>
        private GroupListItemModel _sendWithAllTestsGroup = new GroupListItemModel { Text = Resource.SendWithAllTests };
        private GroupListItemModel _sendWithEventsGroup = new GroupListItemModel { Text = Resource.SendWithEvents };
        private GroupListItemModel _contactIdGroup = new GroupListItemModel { Text = Resource.ContactId };

        public GroupListItemModel SendWithAllTestsGroup
        {
            get => _sendWithAllTestsGroup;
            set => SetProperty(ref _sendWithAllTestsGroup, value);
        }
        public GroupListItemModel SendWithEventsGroup
        {
            get => _sendWithEventsGroup;
            set => SetProperty(ref _sendWithEventsGroup, value);
        }
        public GroupListItemModel ContactIdGroup
        {
            get => _contactIdGroup;
            set => SetProperty(ref _contactIdGroup, value);
        }

        #endregion

        #region 

        /// <summary>
        /// Mirror the four flags of CpxSendWithEveryTestModifiers, read in Initialize and written
        /// back in UpdateContext.
        /// </summary>
        private readonly CheckableListItemModel _isPowerSupplyVoltage = new CheckableListItemModel { Text = Resource.PowerSupplyVoltage };
        private readonly CheckableListItemModel _isGsmStatus = new CheckableListItemModel { Text = Resource.GsmStatus };
        private readonly CheckableListItemModel _isGsmSignalLevelQuality = new CheckableListItemModel { Text = Resource.GsmSignalLevelQuality };
        private readonly CheckableListItemModel _isBatteryVoltage = new CheckableListItemModel { Text = Resource.BatteryVoltage };

        #endregion
        
        #region 

        /// <summary>
        /// Same labels as the test checkboxes, so only the enclosing group tells them apart. They
        /// mirror CpxSendWithEveryEventModifiers.
        /// </summary>
        private readonly CheckableListItemModel _isEventsPowerSupplyVoltage = new CheckableListItemModel { Text = Resource.PowerSupplyVoltage };
        private readonly CheckableListItemModel _isEventsGsmStatus = new CheckableListItemModel { Text = Resource.GsmStatus };
        private readonly CheckableListItemModel _isEventsGsmSignalLevelQuality = new CheckableListItemModel { Text = Resource.GsmSignalLevelQuality };
        private readonly CheckableListItemModel _isEventsBatteryVoltage = new CheckableListItemModel { Text = Resource.BatteryVoltage };

        #endregion

        #region 

        /// <summary>
        /// Parent of the next three items (see InitializeGroups). Its ChangeStateAction shows or
        /// hides them.
        /// </summary>
        private readonly CheckableListItemModel _isSystemAccount = new CheckableListItemModel { Text = Resource.SystemAccount };
        /// <summary>
        /// Four hex digits, stored as a ushort in CpxCidAcn0. The label fills slot {0} with "0" to
        /// set it apart from the partition numbers, which start at 1. It stays hidden until the
        /// system account is checked.
        /// </summary>
        private readonly HexTextListItemModel _systemAccountNumber = new HexTextListItemModel(4)
        {
            Text = Resource.AcnNumberTemplate.Replace("{0}", "0").Replace("{1}", Resource.AccountSystemNumber),
            Value = string.Empty,
            IsVisible = false,
            ValueRegexAction = Functions.IsHexCodeText,
            Hint = Resource.AcnSystemHint
        };
        /// <summary>
        /// Works both as a checkbox and as a container: its Items hold one HexTextListItemModel per
        /// partition, with Id equal to the partition Id. It is hidden until the system account is
        /// checked and at least one partition exists.
        /// </summary>
        private readonly CheckableListItemModel _isPartitionAccounts = new CheckableListItemModel { Text = Resource.PartitionAccounts, IsVisible = false };
        private readonly CheckableListItemModel _isSendSystemEventsToAllAccounts = new CheckableListItemModel { Text = Resource.SendSystemEventsToAllAccounts, IsVisible = false };

        #endregion

        /// <summary>
        /// Used in every visibility rule so that the partition options stay hidden when the
        /// partition list is empty.
        /// </summary>
        private bool _isAnyPartitions => _isPartitionAccounts.Items.Count > 0;

        #endregion

        #region Properties

        /// <summary>
        /// Set from the current context on each new configuration. ContactId decides whether the
        /// Contact ID options are read in Initialize and written in UpdateContext.
        /// </summary>
        public DeviceSupportedProperties Support { get; set; }

        #endregion


        #region Constructors

        /// <summary>
        /// Groups and actions are wired before subscribing, so any handler that runs already finds
        /// complete item trees. Strong subscriptions keep the handlers alive for as long as the
        /// tokens are held.
        /// </summary>
        public EventsModifiersViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _memoryMapService = memoryMapService;
            _context = context;
            Title = Resource.EventsModifiers;
            InitializeGroups();
            AddActions();
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<PrepareTempFileMessage>(PrepareTempFile, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<InitializeTempFileMessage>(InitializeTempFile, MvxReference.Strong));
        }

        /// <summary>
        /// Records which account numbers are unset so a temp file can restore them as empty. -1
        /// stands for the system account, because partition Ids start at 0. The system number
        /// counts as unset only when empty, while a partition number counts as unset when it fails
        /// validation. Example: empty system number and an invalid field for partition 2 give [-1,
        /// 2].
        /// </summary>
        private void PrepareTempFile(PrepareTempFileMessage message)
        {
            var notSetAcnNumbers = new List<int>();
            if (string.IsNullOrEmpty(_systemAccountNumber.Value))
            {
                notSetAcnNumbers.Add(-1);
            }
            foreach (var acnNumber in _isPartitionAccounts.Items)
            {
                if (acnNumber is HexTextListItemModel hexModel && !hexModel.Validates)
                {
                    notSetAcnNumbers.Add(hexModel.Id);
                }
            }
            message.TempFileModel.NotSetAcnNumbers = notSetAcnNumbers;
        }
        /// <summary>
        /// Reverses PrepareTempFile by clearing each listed field. If the message or its list is
        /// null, nothing changes.
        /// </summary>
        private void InitializeTempFile(InitializeTempFileMessage message)
        {
            var notSetAcnNumbers = message?.TempFileModel?.NotSetAcnNumbers;
            if (notSetAcnNumbers == null) return;
            if (notSetAcnNumbers.Contains(-1))
            {
                _systemAccountNumber.Value = string.Empty;
            }
            foreach (var acnNumber in _isPartitionAccounts.Items)
            {
                if (acnNumber is HexTextListItemModel hexModel && notSetAcnNumbers.Contains(hexModel.Id))
                {
                    hexModel.Value = string.Empty;
                }
            }
        }

        #endregion

        #region Private functions

        /// <summary>
        /// Collects matches from all three groups under one result group headed by the page title.
        /// That group is always added to the message.
        /// </summary>
        private void Search(SearchMessage message)
        {
            var searchedElementsGroup = new SearchedElementsGroup
            {
                Header = Title
            };
            SearchAssistant.AddGroup(this, _sendWithAllTestsGroup, searchedElementsGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _sendWithEventsGroup, searchedElementsGroup, message.SearchText);
            SearchAssistant.AddGroup(this, _contactIdGroup, searchedElementsGroup, message.SearchText);
            message.SearchElementsGroups.Add(searchedElementsGroup); 
        }
        /// <summary>
        /// The system number is always checked, even while hidden. Partition numbers are checked
        /// only while the partition checkbox is visible.
        /// </summary>
        private void Validate(ValidateMessage message)
        {
            message.AddIfWrong(_systemAccountNumber, $"{Resource.EventsModifiers} -> {Resource.SystemAccount}", this);
            if (_isPartitionAccounts.IsVisible)
            {
                foreach (var acnNumber in _isPartitionAccounts.Items)
                {
                    message.AddIfWrong(
                        acnNumber as HexTextListItemModel, 
                        $"{Resource.EventsModifiers} -> {Resource.PartitionAccounts}", 
                        this);
                }
            }
        }
        /// <summary>
        /// Partitions may have been added, removed or renamed since the last visit, so the fields
        /// and their labels are rebuilt on the GUI thread.
        /// </summary>
        public override void ViewAppearing()
        {
            WindowHelper.ExecuteOnGuiThread(RefreshPartitions);
        }
        /// <summary>
        /// Three passes: relabel fields whose partition still exists, drop fields whose partition
        /// is gone, and add empty fields for new partitions. Example: fields for partitions 0, 1, 2
        /// with device partitions 0, 2, 3 leave 0 and 2 relabelled, remove 1 and add 3. Labels show
        /// Id + 1, so partition 0 reads as 1.
        /// </summary>
        private void RefreshPartitions()
        {
            var toDelete = new List<HexTextListItemModel>();
            foreach (var model in _isPartitionAccounts.Items.OfType<HexTextListItemModel>())
            {
                // Partition Ids are compared as short, so the item Id is narrowed to match.
                var modelId = (short) model.Id;
                if (_context.ObservableDevice.Partitions.Count(p => p.Id == modelId) > 0)
                {
                    model.Text = Resource.AcnNumberTemplate
                        .Replace("{0}", (_context.ObservableDevice.Partitions.Single(x => x.Id == modelId).Id + 1).ToString())
                        .Replace("{1}", Resource.AccountPartitionNumber)
                        .Replace("{2}", _context.ObservableDevice.Partitions.Single(x => x.Id == modelId).DisplayName);
                }
                else
                {
                    // Collected and removed after the loop, because removing from Items while
                    // enumerating it would break the enumeration.
                    toDelete.Add(model);
                }
            }
            foreach (var model in toDelete)
            {
                _isPartitionAccounts.Items.Remove(model);
            }
            foreach (var partition in _context.ObservableDevice.Partitions)
            {
                if (_isPartitionAccounts.Items.Count(x => x.Id == partition.Id) <= 0)
                {
                    // A new field starts empty and follows the partition checkbox's observable
                    // state for visibility.
                    _isPartitionAccounts.Items.Add(new HexTextListItemModel(4)
                    {
                        Text = Resource.AcnNumberTemplate
                            .Replace("{0}", (partition.Id + 1).ToString())
                            .Replace("{1}", Resource.AccountPartitionNumber)
                            .Replace("{2}", partition.DisplayName),
                        Id = partition.Id,
                        Value = string.Empty,
                        ValueRegexAction = Functions.IsHexCodeText,
                        IsVisible = _isPartitionAccounts.CheckedObservable,
                        Hint = Resource.AcnPartitionHint
                    });
                }
            }
            // Keeps only hex fields in a fresh list, dropping any other item type.
            _isPartitionAccounts.Items = new List<ListItemModel>(_isPartitionAccounts.Items.OfType<HexTextListItemModel>());
            // Recomputed here because the partition count may have changed to or from zero.
            _isPartitionAccounts.IsVisible = _isSystemAccount.Checked && _isAnyPartitions;
            _isSendSystemEventsToAllAccounts.IsVisible = _isPartitionAccounts.Checked && _isAnyPartitions;
        }

        #endregion

        #region Initialization

        /// <summary>
        /// The system account checkbox nests its number and both partition options, and the Contact
        /// ID group holds only that checkbox.
        /// </summary>
        private void InitializeGroups()
        {
            SendWithAllTestsGroup.Items = new List<ListItemModel>
            {
                _isPowerSupplyVoltage,
                _isGsmStatus,
                _isGsmSignalLevelQuality,
                _isBatteryVoltage
            };
            SendWithEventsGroup.Items = new List<ListItemModel>
            {
                _isEventsPowerSupplyVoltage,
                _isEventsGsmStatus,
                _isEventsGsmSignalLevelQuality,
                _isEventsBatteryVoltage
            };
            _isSystemAccount.Items = new List<ListItemModel>
            {
                _systemAccountNumber,
                _isPartitionAccounts,
                _isSendSystemEventsToAllAccounts,
            };
            ContactIdGroup.Items = new List<ListItemModel>
            {
                _isSystemAccount
            };
        }
        /// <summary>
        /// Visibility rules: the system number follows the system checkbox; partition accounts need
        /// the system checkbox and at least one partition; send-to-all needs partition accounts
        /// checked and at least one partition.
        /// </summary>
        private void AddActions()
        {
            _isSystemAccount.ChangeStateAction = () =>
            {
                _systemAccountNumber.IsVisible = _isSystemAccount.Checked;
                _isPartitionAccounts.IsVisible = _isSystemAccount.Checked && _isAnyPartitions;
                _isSendSystemEventsToAllAccounts.IsVisible = _isPartitionAccounts.Checked && _isAnyPartitions;
            };
            _isPartitionAccounts.ChangeStateAction = () =>
            {
                _isSendSystemEventsToAllAccounts.IsVisible = _isPartitionAccounts.Checked && _isAnyPartitions;
            };
        }

        /// <summary>
        /// Fills the page from the current config. The two modifier parameters are always read,
        /// while the Contact ID parameters are read only when the device supports Contact ID.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            var config = _context.CurrentContext.Config;
            Support = _context.CurrentContext.Properties.Support;
            var sendWithEveryTestModifiersParam = _memoryMapService.GetParam<CpxSendWithEveryTestModifiers>(config);
            _isPowerSupplyVoltage.Checked = sendWithEveryTestModifiersParam.IsPowerSupplyVoltage;
            _isGsmStatus.Checked = sendWithEveryTestModifiersParam.IsGsmStatus;
            _isGsmSignalLevelQuality.Checked = sendWithEveryTestModifiersParam.IsGsmSignalLevelQuality;
            _isBatteryVoltage.Checked = sendWithEveryTestModifiersParam.IsBatteryVoltage;
            var sendWithEveryEventModifiers = _memoryMapService.GetParam<CpxSendWithEveryEventModifiers>(config);
            _isEventsPowerSupplyVoltage.Checked = sendWithEveryEventModifiers.IsPowerSupplyVoltage;
            _isEventsGsmStatus.Checked = sendWithEveryEventModifiers.IsGsmStatus;
            _isEventsGsmSignalLevelQuality.Checked = sendWithEveryEventModifiers.IsGsmSignalLevelQuality;
            _isEventsBatteryVoltage.Checked = sendWithEveryEventModifiers.IsBatteryVoltage;
            if (Support.ContactId)
            {
                var contactIdOptionsParam = _memoryMapService.GetParam<CpxContactIdOptions>(config);
                _isSystemAccount.Checked = contactIdOptionsParam.IsSystemAccount;
                _isPartitionAccounts.Checked = contactIdOptionsParam.IsPartitionAccounts;
                _isSendSystemEventsToAllAccounts.IsVisible = _isPartitionAccounts.Checked;
                _isSendSystemEventsToAllAccounts.Checked = contactIdOptionsParam.IsSendSystemEventsToAllAccounts;
                // Read as hex only while the system account is enabled. Otherwise the value is
                // left empty, which PrepareTempFile treats as unset.
                _systemAccountNumber.Value =
                    _isSystemAccount.Checked
                        ? _memoryMapService.GetParam<CpxCidAcn0>(config).Value.ToHexString()
                        : string.Empty;
                // Emptied so RefreshPartitions rebuilds one field per device partition instead of
                // relabelling old ones.
                _isPartitionAccounts.Items.Clear();
                WindowHelper.ExecuteOnGuiThread(() => RefreshPartitions());
                // Starts from whatever Items holds at this point. Each index below
                // Counts.Partitions is then replaced or appended with a field loaded from the
                // memory map. Example: 4 partitions and 2 existing entries replace entries 0 and 1
                // and append 2 and 3. These fields get no Text; RefreshPartitions labels them when
                // the view appears.
                var tempItems = _isPartitionAccounts.Items.ToList();
                for (var i = 0; i < _context.CurrentContext.Counts.Partitions; i++)
                {
                    // Each partition slot i has its own CpxCidAcn value, read as hex. It is kept
                    // only while partition accounts are checked and is otherwise left empty.
                    var acn = _memoryMapService.GetParam<CpxCidAcn>(config, i).Value.ToHexString();
                    var item = new HexTextListItemModel(4)
                    {
                        Id = i,
                        Value = _isPartitionAccounts.CheckedObservable ? acn : string.Empty,
                        ValueRegexAction = Functions.IsHexCodeText,
                        IsVisible = _isPartitionAccounts.CheckedObservable,
                        Hint = Resource.AcnPartitionHint
                    };
                    if (tempItems.Count > i)
                    {
                        tempItems[i] = item;
                    }
                    else
                    {
                        tempItems.Add(item);
                    }
                }
                _isPartitionAccounts.Items = tempItems;
            }
        }

        #endregion

        #region Utils

        /// <summary>
        /// Each parameter is read, changed and set back, so bits this page does not edit keep their
        /// values. With validates false every account number is written regardless of its validity.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            var sendWithEveryTestModifiersParam = _memoryMapService.GetParam<CpxSendWithEveryTestModifiers>(device.Config);
            sendWithEveryTestModifiersParam.IsPowerSupplyVoltage = _isPowerSupplyVoltage.Checked;
            sendWithEveryTestModifiersParam.IsGsmStatus = _isGsmStatus.Checked;
            sendWithEveryTestModifiersParam.IsGsmSignalLevelQuality = _isGsmSignalLevelQuality.Checked;
            sendWithEveryTestModifiersParam.IsBatteryVoltage = _isBatteryVoltage.Checked;
            _memoryMapService.SetParam(device.Config, sendWithEveryTestModifiersParam);
            var sendWithEveryEventModifiersParam = _memoryMapService.GetParam<CpxSendWithEveryEventModifiers>(device.Config);
            sendWithEveryEventModifiersParam.IsPowerSupplyVoltage = _isEventsPowerSupplyVoltage.Checked;
            sendWithEveryEventModifiersParam.IsGsmStatus = _isEventsGsmStatus.Checked;
            sendWithEveryEventModifiersParam.IsGsmSignalLevelQuality = _isEventsGsmSignalLevelQuality.Checked;
            sendWithEveryEventModifiersParam.IsBatteryVoltage = _isEventsBatteryVoltage.Checked;
            _memoryMapService.SetParam(device.Config, sendWithEveryEventModifiersParam);
            if (Support.ContactId)
            {
                var contactIdOptionsParam = _memoryMapService.GetParam<CpxContactIdOptions>(device.Config);
                contactIdOptionsParam.IsSystemAccount = _isSystemAccount.Checked;
                contactIdOptionsParam.IsPartitionAccounts = _isPartitionAccounts.Checked;
                contactIdOptionsParam.IsSendSystemEventsToAllAccounts = _isSendSystemEventsToAllAccounts.Checked;
                _memoryMapService.SetParam(device.Config, contactIdOptionsParam);
                // With validation on, an invalid system number is not written, and the config
                // keeps its previous CpxCidAcn0.
                if (!validates || ValidatorAssistant.FieldValidates(_systemAccountNumber))
                {
                    _memoryMapService.SetParam<CpxCidAcn0>(device.Config, _systemAccountNumber.Value.HexToUShort());
                }
                // Each field writes to the CpxCidAcn slot indexed by its Id, which is the
                // partition Id.
                foreach (var acnNumber in _isPartitionAccounts.Items)
                {
                    if (!validates || ValidatorAssistant.FieldValidates(acnNumber as HexTextListItemModel))
                    {
                        var value = (acnNumber as HexTextListItemModel).Value.HexToUShort();
                        _memoryMapService.SetParam<CpxCidAcn>(device.Config, value, acnNumber.Id);
                    }
                }
            }
            // Logged after every call, whether or not the Contact ID part ran.
            _logger.Info($"{this} updated context");
        }

        #endregion
    }
}
