using Application.Core.Domain.Device;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.Shared.ChangeActions;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.Keypads;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models.ZonesAndDevices;
using VALNOTEC.Config.Two.Core.Models.ZonesAndDevices.ConstraintModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Application.Core.Domain.Shared;
using Application.Core.Domain.Users;
using Application.Core.Factories;
using MvvmCross.Plugin.Messenger;
using Application.Core.Resources;
using Application.Core.Models;
using Application.Core.DataContext;
using Application.Core.Models.NewZoneOrDevice;
using Application.Core.Domain.Device.CpxDevice;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract partial class AddZoneOrDeviceDialogBaseViewModel : BaseDialogViewModel<AddZoneOrDeviceDialogBaseViewModel.DeviceLineType, NewZoneOrDevice>, IAddZoneOrDeviceDialogViewModel
    {
        private readonly IInputService _inputService;
        private readonly IWiredOutputService _wiredOutputService;
        private readonly ISmartTagService _smartTagService;
        private readonly IWirelessDeviceService _wirelessDeviceService;
        private readonly IRemoteControllerService _remoteControllerService;
        private readonly IDataContext _context;

        private GroupListItemModel _serialNumberGroup;
        private GroupListItemModel _deviceLineGroup;

        #region SerialNumberControls

        readonly SerialTextListItemModel _serialNumberControl;
        readonly LabelInlineListItemModel _serialType;
        readonly TextListItemModel _deviceZoneName;
        readonly ComboBoxListItemModel _inputZoneNumber;
        readonly ComboBoxListItemModel _outputZoneNumber;
        readonly ComboBoxListItemModel _user;
        readonly ComboBoxListItemModel _partition;

        #endregion
        
        private string? _serialNumberString;
        private bool _isCorrectDevice;
        private string _zonesInfo;
        private bool _isValid;
        private bool _qrScanSupported;
        private bool _isWirelessDevice;
        private bool _isWiredInput;
        private bool _isWiredOutput;
        private DeviceLineType _currentDeviceLineType;

        private int _defaultKeyboardPartition;
        private List<object> _inputZones;
        private List<object> _inputZonesWired;
        private List<object> _users;
        private List<object> _keyboardPartitions;
        private List<object> _outputZones;
        private List<object> _outputZonesWired;
        private uint RemoteIndex;
        private uint SmartTagIndex;
        private IList<ListItemModel> _allAdvancedControls;

        public GroupListItemModel SerialNumberGroup
        {
            get => _serialNumberGroup;
            set => SetProperty(ref _serialNumberGroup, value);
        }

        public GroupListItemModel DeviceLineGroup
        {
            get => _deviceLineGroup;
            set => SetProperty(ref _deviceLineGroup, value);
        }

        public bool IsCanScanQrWirelessDevice => IsWirelessDevice && CanAddWirelessDevice();

        public bool IsCanAddWirelessDevice => IsWirelessDevice && CanAddWirelessDevice();

        /// <summary>
        /// The "+1" shows the count after this device is added: 3 of 16 gives " (4/16)".
        /// </summary>
        public string DetectorsInfo => string.Format(" ({0}/{1})", _inputService.GetCurrentCountDetectors() + 1,
            _inputService.GetMaxCountDetectors());

        public string DetectorsPircamInfo => string.Format(" ({0}/{1})", _inputService.GetCurrentCountDetectorsPircam() + 1,
            _inputService.GetMaxCountDetectorsPircam());

        public string SirensInfo => string.Format(" ({0}/{1})", _inputService.GetCurrentCountSirens() + 1,
            _inputService.GetMaxCountSirens());

        public string KeypadsInfo => string.Format(" ({0}/{1})", _inputService.GetCurrentCountKeypads() + 1,
            _inputService.GetMaxCountKeypads());

        public string SmartTagsInfo => string.Format(" ({0}/{1})",
            _smartTagService.GetCurrentCountSmartTags() + 1,
            _smartTagService.GetMaxCountSmartTags());

        public string WiredInputsInfo => string.Format("{0} ({1}/{2})", Resource.WiredInputs, _inputService.GetCurrentCountWired() + 1,
            _inputService.GetMaxCountWired());

        public string WiredOutputsInfo => string.Format("{0} ({1}/{2})", Resource.WiredOutputs, _wiredOutputService.GetCurrentCountWired() + 1,
            _wiredOutputService.GetMaxCountWired());

        public string RemoteControllersInfo => string.Format(" ({0}/{1})",
            _remoteControllerService.GetCurrentCountRemotes() + 1,
            _remoteControllerService.GetMaxCountRemotes());

        public string? SerialNumberString
        {
            get => _serialNumberString;
            set
            {
                SetProperty(ref _serialNumberString, value);
                // Each edit decodes the serial again, and the decoded length caps the input field.
                _wirelessDeviceService.TryGetDevice(_serialNumberString,out uint wsn, out int length);
                WirelessSerialNumber = wsn;

                _serialNumberControl.UpdateMaxLength(length);
            }
        }

        public int SerialNumberLength => Functions.SerialNumberLength(WirelessSerialNumber);

        public WirelessDeviceType? CurrentWirelessDeviceType { get; private set; }

        private uint WirelessSerialNumber { get; set; }

        public bool IsCorrectDevice
        {
            // The value reads true only when IsValid is also true. That is why the IsValid setter
            // raises a change for this property as well.
            get => _isCorrectDevice && IsValid;
            set => SetProperty(ref _isCorrectDevice, value);
        }

        public string ZonesInfo
        {
            get => _zonesInfo;
            set => SetProperty(ref _zonesInfo, value);
        }

        public bool IsValid
        {
            get => _isValid;
            set
            {
                SetProperty(ref _isValid, value);
                RaisePropertyChanged(() => IsCorrectDevice);
            }
        }

        public bool QRScanSupported
        {
            get => _qrScanSupported;
            set => SetProperty(ref _qrScanSupported, value);
        }

        public bool IsWirelessDevice
        {
            get => _isWirelessDevice;
            set
            {
                // The three modes are mutually exclusive, and setting one clears the other two.
                // Clearing sets them false, which skips their selection branch, so there is no
                // loop.
                SetProperty(ref _isWirelessDevice, value);
                if (_isWirelessDevice)
                {
                    IsWiredInput = false;
                    IsWiredOutput = false;
                    OnWirelessDeviceSelected();
                }

                // Reading IsCanAddWirelessDevice runs CanAddWirelessDevice. When the limit is
                // reached, that sets ZonesInfo and clears IsValid.
                RaisePropertyChanged(() => IsCanAddWirelessDevice);
                RaisePropertyChanged(() => IsCanScanQrWirelessDevice);
            }
        }

        public bool IsWiredInput
        {
            get => _isWiredInput;
            set
            {
                SetProperty(ref _isWiredInput, value);
                if (_isWiredInput)
                {
                    IsWirelessDevice = false;
                    IsWiredOutput = false;
                    OnWiredInputSelected();
                }
            }
        }

        public bool IsWiredOutput
        {
            get => _isWiredOutput;
            set
            {
                SetProperty(ref _isWiredOutput, value);
                if (_isWiredOutput)
                {
                    IsWirelessDevice = false;
                    IsWiredInput = false;
                    OnWiredOutputSelected();
                }
            }
        }

        public DeviceLineType CurrentDeviceLineType
        {
            get => _currentDeviceLineType;
            set => SetProperty(ref _currentDeviceLineType, value);
        }

        public DeviceSupportedProperties Support { get; set; }

        public Func<WirelessDevice, bool, ValidateDeviceTypeResult> IsCorrectWirelessDeviceType { get; set; }

        public AddZoneOrDeviceDialogBaseViewModel(IInputService inputService, 
            IWiredOutputService wiredOutputService, ISmartTagService smartTagService, 
            IWirelessDeviceService wirelessDeviceService, 
            IDataContext context,
            IRemoteControllerService remoteControllerService)
        {
            _serialNumberGroup = new GroupListItemModel
            {
                Text = Resource.RequiredParameters
            };
            _deviceLineGroup = new GroupListItemModel
            {
                Text = Resource.AdditionalParameters
            };

            // The serial field starts at 9 characters and is later resized from the decoded
            // serial.
            _serialNumberControl = new SerialTextListItemModel(9)
            {
                Text = Resource.SerialNumber,
                ValueRegexAction = v => false,
                IsVisible = false,
                Hint = Resource.EnterSerialNumber
            };
            _serialType = new LabelInlineListItemModel { Header = Resource.Type, IsVisible = false };
            // Names are capped at 31 characters.
            _deviceZoneName = new TextListItemModel(31)
            {
                Text = Resource.Name,
                Hint = Resource.EnterName
            };
            _inputZoneNumber = new ComboBoxListItemModel
            {
                Text = Resource.ZoneNumber,
                IsVisible = false
            };
            _outputZoneNumber = new ComboBoxListItemModel
            {
                Text = Resource.OutputNumber,
                IsVisible = false
            };
            _user = new ComboBoxListItemModel
            {
                Text = Resource.User,
                IsVisible = false
            };
            _partition = new ComboBoxListItemModel()
            {
                Text = Resource.Partition,
                IsVisible = false 
            };

            _zonesInfo = string.Empty;
            
            Title = Resource.AddZoneDevice;

            _inputService = inputService;
            _wiredOutputService = wiredOutputService;
            _wirelessDeviceService = wirelessDeviceService;
            _smartTagService = smartTagService;
            _context = context;
            _remoteControllerService = remoteControllerService;

            // Order matters here. The groups need the controls built above, and the combo lists
            // must be filled before they are assigned below.
            InitializeGroups();
            AddActions();

            CreateComboItems();
            Support = _context.CurrentContext.Properties.Support;

            // The initial lists are the wireless ones. Wired modes swap in their own lists.
            _user.ComboBoxItems = _users;
            _partition.ComboBoxItems = _keyboardPartitions;
            _outputZoneNumber.ComboBoxItems = _outputZones;
            _inputZoneNumber.ComboBoxItems = _inputZones;
        }

        public void ScannedSerialNumber(string? serialNumber)
        {
            // A null scan result is ignored.
            if (serialNumber == null) return;

            // Switching to wireless mode first resets the fields before the scanned value is put
            // in.
            IsWirelessDevice = true;
            _wirelessDeviceService.TryGetDevice(serialNumber, out uint wsn, out int length);
            WirelessSerialNumber = wsn;

            // The length is taken from the decoded number, replacing the length reported by
            // TryGetDevice.
            length = Functions.SerialNumberLength(wsn);
            _serialNumberControl.UpdateMaxLength(length);
            // Put in as typed, so the serial's type and line are read as for a typed one.
            _serialNumberControl.ObservableValue = serialNumber;
        }

        public void WirelessDeviceSelectedCommand()
        {
            IsWirelessDevice = true;
        }

        public void WiredInputSelectedCommand()
        {
            IsWiredInput = true;
        }

        public void WiredOutputSelectedCommand()
        {
            IsWiredOutput = true;
        }

        public async void AddCommand()
        {
            // Combo items are 1-based numbers, but the zone id is zero-based, so a selected 5
            // becomes 4. 255 stands for "no zone chosen".
            ushort inputZoneId = _inputZoneNumber.SelectedItemObservable ==
                              null
                ? (ushort)255
                : (ushort)(Convert.ToInt32(_inputZoneNumber.SelectedItemObservable) - 1);

            ushort outputZoneId;
            if (_outputZoneNumber.SelectedItemObservable == null)
            {
                outputZoneId = 255;
            }
            else
            {
                // Output numbers up to the wired output count map straight to a zero-based id;
                // higher numbers are wireless outputs and are turned into an id by the ICpxDevice
                // context, or 255 if the context is not one. With 4 wired outputs, number 3 gives
                // id 2 and number 6 goes through WirelessOutputNumberToId.
                var outputNumber = Convert.ToInt32(_outputZoneNumber.SelectedItemObservable);
                var current = _context.CurrentContext as ICpxDevice;
                if (outputNumber <= _context.CurrentContext.Counts.WiredOutputs)
                {
                    outputZoneId = (ushort)(outputNumber - 1);
                }
                else
                {
                    outputZoneId = (ushort)(current != null ? current.WirelessOutputNumberToId(outputNumber) : 255);
                }
            }

            NewZoneOrDevice newDevice = null;
            switch (CurrentDeviceLineType)
            {
                case DeviceLineType.WiredInput:
                    newDevice = new NewWiredInput
                    {
                        Name = _deviceZoneName.Value,
                        ZoneNumber = inputZoneId,
                    };
                    break;
                case DeviceLineType.WiredOutput:
                    newDevice = new NewWiredOutput
                    {
                        Name = _deviceZoneName.Value,
                        OutputNumber = outputZoneId
                    };
                    break;
                case DeviceLineType.WirelessInput:
                    WirelessDeviceType? currentWirelessDeviceType = CurrentWirelessDeviceType;

                    // Keypads are built from the serial alone so that their multi-partition
                    // support can be read.
                    if (currentWirelessDeviceType.Value == WirelessDeviceType.Keypad)
                    {
                        WirelessDevice newDevices = _wirelessDeviceService.GetDeviceInstance(WirelessSerialNumber, null, 255);
                        newDevice = new NewWirelessKeypad
                        {
                            Name = _deviceZoneName.Value,
                            ZoneNumber = inputZoneId,
                            SerialNumber = WirelessSerialNumber,
                            Partition = (_partition.SelectedItemObservable is int val) ? val : WirelessKeypadObservable.UnassignedPartition,
                            SupportMultiPartitions = (newDevices as Keypad)?.SupportMultiPartitions ?? false
                        };
                    }
                    else
                    {
                        newDevice = new NewWirelessInput
                        {
                            Name = _deviceZoneName.Value,
                            ZoneNumber = inputZoneId,
                            SerialNumber = WirelessSerialNumber,
                        };
                    }
                    break;
                case DeviceLineType.WirelessOutput:
                    newDevice = new NewWirelessOutput
                    {
                        Name = _deviceZoneName.Value,
                        ZoneNumber = Support.WirelessSirenWithZones ? inputZoneId : outputZoneId,
                        OutputNumber = outputZoneId,
                        SerialNumber = WirelessSerialNumber
                    };
                    break;
                case DeviceLineType.WirelessRemote:
                    newDevice = new NewWirelessRemoteController
                    {
                        ZoneNumber = (ushort)RemoteIndex,
                        User = (IUser)_user.SelectedItemObservable,
                        SerialNumber = WirelessSerialNumber
                    };
                    break;
                case DeviceLineType.WirelessSmart:
                    newDevice = new NewWirelessSmartTag()
                    {
                        ZoneNumber = (ushort)SmartTagIndex,
                        User = (IUser)_user.SelectedItemObservable,
                        SerialNumber = WirelessSerialNumber
                    };
                    break;
                // Any other line type, including plain Wireless, publishes nothing and leaves the
                // dialog open.
                default:
                    return;
            }
            // The message is published before the dialog closes, so subscribers see the new item
            // first.
            _messenger.Publish(new NewZoneOrDeviceMessage(this, newDevice));
            await CloseCommand(newDevice);
        }
        
        private void CreateComboItems()
        {
            IObservableDevice device = _context.ObservableDevice;
            var hasNamedLines = _context.CurrentContext.Properties.Support.NamedLines;
            // The unassigned user comes first, so "no user" is always the first choice.
            _users = new[] { new UserObservable(UserFactory.GetUnassignedUser(), 0, device.Support.A1D8UserIds) } 
                    .Concat(device.Users)
                    .ToList<object>();

            int maxWiredLines = device.Counts.Zones;
            var maxWiredInputs = device.Counts.WiredInputs;

            _inputZones = new List<object>(maxWiredLines);
            _inputZonesWired = new List<object>(maxWiredLines);
            for (int i = 0; i < maxWiredLines; i++)
            {
                // A zone number counts as free only if no wireless input, wireless output (by
                // device number), wired input or smart-device input line already uses it.
                if (!device.WirelessInputs.Any(el => el.Id == i)
                    && !device.WirelessOutputs.Any(el => el.WirelessDevice.Number == i)
                    && !device.WiredInputs.Any(el => el.Id == i)
                    && !device.SmartDevices.OfType<ISmartDeviceInput>().Any(el => el.LineIn == i))
                {
                    // A free number goes into _inputZones for wireless use, and into
                    // _inputZonesWired only while it lies inside the wired input range. Above that
                    // range it is offered for wired use only up to twice the range, and only when
                    // the wired input eight ids lower is in TEOL mode. With 8 wired inputs, zone 11
                    // (i = 10) is offered only if input id 2 is in TEOL mode.
                    if (i < maxWiredInputs)
                    {
                        if (hasNamedLines)
                            _inputZonesWired.Add((NamedLine)(i + 1));
                        else
                            _inputZonesWired.Add(i + 1);
                    }
                    //Один провод может быть в режиме расширения (это НСК)
                    if (i >= maxWiredInputs && i < 2 * maxWiredInputs && device.WiredInputs.Any(wi => wi.Id == i - 8 && wi.Mode == InputMode.TEOL))
                    {
                        if (hasNamedLines)
                            _inputZonesWired.Add((NamedLine)(i + 1));
                        else
                            _inputZonesWired.Add(i + 1);
                    }
                    // Shown numbers are 1-based, and they are NamedLine values when the panel
                    // supports named lines.
                    if (hasNamedLines)
                        _inputZones.Add((NamedLine)(i + 1));
                    else
                        _inputZones.Add(i + 1);
                }
            }

            uint maxWirelessOutputs = (uint)device.Counts.WirelessOutputs;
            uint maxWiredOutputs = (uint)device.Counts.WiredOutputs;

            _outputZones = new List<object>((int)maxWirelessOutputs);
            _outputZonesWired = new List<object>((int)maxWiredOutputs);

            // Wireless outputs are numbered after the wired ones. With 4 wired and 8 wireless
            // outputs, i runs from 4 to 11 and the shown numbers are 5 to 12. A number is taken if
            // a wireless output has id i - 4 or a smart device uses line i.
            for (uint i = maxWiredOutputs; i < maxWiredOutputs + maxWirelessOutputs; i++)
            {
                if (!device.WirelessOutputs.Any(el => el.Id == i - maxWiredOutputs))
                    if (!device.SmartDevices.OfType<ISmartDeviceOutput>().Any(el => el.LineOut == i))
                        _outputZones.Add(i + 1);
            }

            for (uint i = 0; i < maxWiredOutputs; i++)
            {
                if (!device.WiredOutputs.Any(el => el.Id == i) 
                    && !device.SmartDevices.OfType<ISmartDeviceOutput>().Any(el => el.LineOut == i))
                {
                    _outputZonesWired.Add(i + 1);
                }
            }

            // With no partitions only None is offered. The early return leaves
            // _defaultKeyboardPartition at its current value.
            if (device.Partitions.Count == 0)
            {
                _keyboardPartitions = new List<object>() { Resource.None };
                return;
            }

            // These are the partitions taken by keypads that have no unassigned partition. The
            // default keypad partition is the first default partition not among them, stored
            // 1-based, or 0 if all are taken. For example, if the default partitions are ids 0 and
            // 1 and a keypad holds 0, the default becomes 2.
            var noneZonesInPartitions = device.WirelessInputs.OfType<WirelessKeypadObservable>()
                .Where(k => k.UsedPartitions.All(p => p != WirelessKeypadObservable.UnassignedPartition)).SelectMany(k => k.UsedPartitions);
            var defaultPartitionIds = device.Partitions
                .Where(p => p.IsDefault)
                .Select(p => p.Id);
            var defaultPartitonNumbers = device.Partitions
                .OrderBy(p => p.Id)
                .Select(p => p.Id + 1);

            var freePartitionsIds = defaultPartitionIds.Except(noneZonesInPartitions);
            if (freePartitionsIds.Any())
            {
                _defaultKeyboardPartition = freePartitionsIds.First() + 1;
            }
            else
            {
                _defaultKeyboardPartition = 0;
            }

            // Partition numbers are 1-based and ordered by id, with the None text at index 0.
            // Choosing None yields a string, not an int, so AddCommand falls back to
            // UnassignedPartition.
            _keyboardPartitions = defaultPartitonNumbers.Cast<object>().ToList();
            _keyboardPartitions.Insert(0, Resource.None);
        }

        private void InitializeGroups()
        {
            _allAdvancedControls = new List<ListItemModel>
            {
                _deviceZoneName,
                _inputZoneNumber,
                _outputZoneNumber,
                _user,
                _partition
            };

            SerialNumberGroup.Items = new List<ListItemModel>
            {
                _serialNumberControl
            };

            DeviceLineGroup.Items = new List<ListItemModel>(_allAdvancedControls);
        }

        private void OnWirelessDeviceSelected()
        {
            IsValid = true;
            IsCorrectDevice = false;
            ZonesInfo = string.Empty;
            _deviceZoneName.IsVisible = false;
            _inputZoneNumber.IsVisible = false;
            _inputZoneNumber.Info = string.Empty;
            _outputZoneNumber.IsVisible = false;
            _user.IsVisible = false;
            _serialNumberControl.IsVisible = true;
            // This restores the wireless lists after a wired mode has replaced them.
            _outputZoneNumber.ComboBoxItems = _outputZones;
            _inputZoneNumber.ComboBoxItems = _inputZones;

            // The current serial text is re-parsed so the type label matches what is already
            // typed.
            _serialNumberControl.ChangeStateAction?.Invoke();
        }

        private void OnWiredInputSelected()
        {
            IsCorrectDevice = false;
            _serialNumberControl.IsVisible = false;
            _outputZoneNumber.IsVisible = false;
            _user.IsVisible = false;
            _inputZoneNumber.IsVisible = true;
            _deviceZoneName.IsVisible = true;

            // The result of GetAvailableWiredLineId is discarded. The call serves only to raise
            // MissingFieldException when no wired line is free.
            try
            {
                _inputZoneNumber.ComboBoxItems = _inputZonesWired;
                _inputService.GetAvailableWiredLineId();
                IsValid = true;

                ZonesInfo = WiredInputsInfo;
            }
            catch (MissingFieldException)
            {
                // The combo is emptied and the dialog marked invalid only when the local wired
                // list is empty as well. Otherwise the wired list stays and IsValid keeps its
                // previous value.
                if (!_inputZonesWired.Any())
                {
                    _inputZoneNumber.ComboBoxItems = new List<object>();
                    IsValid = false;
                    ZonesInfo = Resource.AllInputZonesOccupied;
                }
            }

            // The line type is set whether or not a zone is free. IsCorrectDevice is then set, but
            // it still reads false while IsValid is false.
            CurrentDeviceLineType = DeviceLineType.WiredInput;

            _inputZoneNumber.Info = Resource.IsEqualToInputNumber;
            _inputZoneNumber.IsVisible = true;
            _deviceZoneName.IsVisible = true;
            IsCorrectDevice = true;
        }

        private void OnWiredOutputSelected()
        {
            IsCorrectDevice = false;
            ZonesInfo = string.Empty;
            _serialNumberControl.IsVisible = false;
            _inputZoneNumber.IsVisible = false;
            _user.IsVisible = false;

            try
            {
                _outputZoneNumber.ComboBoxItems = _outputZonesWired;
                _wiredOutputService.GetFirstIndex();
                IsValid = true;
                ZonesInfo = WiredOutputsInfo;
            }
            catch (MissingFieldException)
            {
                // The combo is emptied only when the local wired list is empty as well.
                if (!_outputZonesWired.Any())
                {
                    _outputZoneNumber.ComboBoxItems = new List<object>();
                    IsValid = false;
                    ZonesInfo = Resource.AllOutputZonesOccupied;
                }
            }

            // As with wired inputs, the type is set even when all outputs are occupied.
            CurrentDeviceLineType = DeviceLineType.WiredOutput;

            _outputZoneNumber.IsVisible = true;
            _deviceZoneName.IsVisible = true;

            IsCorrectDevice = true;
        }

        private void AddActions()
        {
            // Each serial change decodes it again and refreshes the type label.
            _serialNumberControl.ChangeStateAction += () =>
            {
                SerialNumberString = _serialNumberControl.Value;
                _serialType.Text = WirelessType;
            };
        }

        private ValidateDeviceTypeResult ValidateSerialNumber()
        {
            // Unless the validator says otherwise, the result is "supported, no message".
            ValidateDeviceTypeResult result = new()
            {
                DeviceIsSupported = true,
                ErrorMessage = null
            };

            var wirelessDevice = _wirelessDeviceService.GetDeviceInstance(WirelessSerialNumber, null, 255);

            int maxLength = SerialNumberLength;
            string? validateMessage = null;
            // A full-length serial goes to the validator with true, and its message, if any,
            // becomes the result.
            if (SerialNumberString?.Length == maxLength)
            {
                var res = IsCorrectWirelessDeviceType?.Invoke(wirelessDevice, SerialNumberString.Length == maxLength);
                validateMessage = res.ErrorMessage;
                result.DeviceIsSupported = res.DeviceIsSupported;
                result.DeviceAlreadyExists = res.DeviceAlreadyExists;
            }

            if (validateMessage == null)
            {
                // For a partial serial the validator is still asked about the type. If the type is
                // supported, the message reports the expected, missing and typed digit counts:
                // with 8 expected and 5 typed, the template gets 8, 3 and 5.
                if (SerialNumberString.Length != maxLength)
                {
                    int snLength = SerialNumberLength;
                    var res = IsCorrectWirelessDeviceType?.Invoke(wirelessDevice, SerialNumberString.Length == maxLength);
                    if (res == null)
                    {
                        result.ErrorMessage = Resource.WrongDeviceType;
                    }
                    else if (res.DeviceIsSupported)
                    {
                        result.ErrorMessage = string.Format(Resource.SerialNumberLengthTemplate, snLength,
                            snLength - SerialNumberString.Length, SerialNumberString.Length);
                        result.DeviceAlreadyExists = res.DeviceAlreadyExists;
                    }
                    else
                    {
                        result.DeviceIsSupported = false;
                        result.ErrorMessage = res.ErrorMessage;
                    }

                    // An incomplete serial always clears IsCorrectDevice.
                    IsCorrectDevice = false;
                }
            }
            else
            {
                result.ErrorMessage = validateMessage;
            }

            return result;
        }
        
        public override void Prepare(DeviceLineType deviceLineType)
        {
            // A wireless request on a panel without wireless support falls back to a wired input.
            if (deviceLineType == DeviceLineType.Wireless && Support.WirelessDevice == false)
            {
                deviceLineType = DeviceLineType.WiredInput;
            }

            QRScanSupported = Support.WirelessDevice;

            // The wired handlers set the line type again. Wireless mode keeps the value given
            // here.
            CurrentDeviceLineType = deviceLineType;

            switch (deviceLineType)
            {
                case DeviceLineType.WiredInput:
                    IsWiredInput = true;
                    break;
                case DeviceLineType.WiredOutput:
                    IsWiredOutput = true;
                    break;
                default:
                    IsWirelessDevice = true;
                    break;
            }
        }

        private bool CanAddWirelessDevice()
        {
            // The result is true if any supported wireless kind still has room. When none has, it
            // sets ZonesInfo and IsValid as a side effect.
            bool available =
            (Support.PelvivioKey && _smartTagService.CanAddSmartTag()) ||
            (Support.RemoteController && _remoteControllerService.CanAddRemoteController()) ||
            (Support.WirelessDevice && _inputService.IsAvailableWirelessLine());
            if (!available) { 
                ZonesInfo = Resource.WirelessDeviceLimitHasBeenReached;
                IsValid = false;
            }

            return available;
        }

        /// <summary>
        /// Wireless selects the mode only. AddCommand acts on the wired types and the specific
        /// wireless types.
        /// </summary>
        public enum DeviceLineType
        {
            [Description("WirelessDevice")]
            Wireless = 0,
            [Description("WiredInput")]
            WiredInput = 1,
            [Description("WiredOutput")]
            WiredOutput = 2,
            WirelessInput = 3,
            WirelessOutput = 4,
            WirelessRemote = 5,
            WirelessSmart = 6,
        }
    }
}
