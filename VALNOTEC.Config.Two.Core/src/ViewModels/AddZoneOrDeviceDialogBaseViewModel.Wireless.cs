using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.WirelessDevices.Keypads;
using Application.Core.Resources;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Reading the typed wireless serial: its type label, the line type it is added as and the
    /// controls that line needs.
    /// </summary>
    public abstract partial class AddZoneOrDeviceDialogBaseViewModel
    {
        /// <summary>
        /// The type label of the typed serial, with the count of devices of that kind after adding
        /// this one. Reading it also hides the line controls and shows again those the decoded
        /// device needs, and sets CurrentWirelessDeviceType and CurrentDeviceLineType. An empty,
        /// unknown or rejected serial leaves the dialog unable to add.
        /// </summary>
        public string WirelessType
        {
            get
            {
                CurrentWirelessDeviceType = null;
                IsCorrectDevice = false;
                _deviceZoneName.IsVisible = false;
                _inputZoneNumber.IsVisible = false;
                _outputZoneNumber.IsVisible = false;
                _user.IsVisible = false;
                _partition.IsVisible = false;
                ZonesInfo = string.Empty;

                if (string.IsNullOrEmpty(SerialNumberString))
                {
                    _serialType.IsVisible = false;
                    return string.Empty;
                }

                _serialType.IsVisible = true;
                var wirelessDevice = _wirelessDeviceService.GetDeviceInstance(WirelessSerialNumber, null, 255);
                if (wirelessDevice == null)
                {
                    ZonesInfo = Resource.UnknownDevice;
                    return Resource.UnknownDevice;
                }

                var validation = ValidateSerialNumber();
                if (!validation.DeviceIsSupported || validation.DeviceAlreadyExists || validation.ErrorMessage != null)
                {
                    ZonesInfo = validation.ErrorMessage ?? Resource.DeviceNotSupported;
                    return wirelessDevice.ToString();
                }

                CurrentWirelessDeviceType = wirelessDevice.Type;
                IsValid = true;
                string countInfo;
                if (_wirelessDeviceService.IsRemoteController(wirelessDevice))
                {
                    CurrentDeviceLineType = DeviceLineType.WirelessRemote;
                    countInfo = RemoteControllersInfo;
                    if (Support.RemoteController && _remoteControllerService.CanAddRemoteController())
                    {
                        RemoteIndex = _remoteControllerService.GetFirstIndex();
                    }
                    else
                    {
                        ZonesInfo = Resource.WirelessDeviceLimitHasBeenReached;
                        IsValid = false;
                    }
                    _user.IsVisible = true;
                    _user.SelectedItem = _users[0];
                }
                else if (_wirelessDeviceService.IsSmartTag(wirelessDevice))
                {
                    CurrentDeviceLineType = DeviceLineType.WirelessSmart;
                    countInfo = SmartTagsInfo;
                    if (Support.PelvivioKey && _smartTagService.CanAddSmartTag())
                    {
                        SmartTagIndex = _smartTagService.GetFirstIndex();
                    }
                    else
                    {
                        ZonesInfo = Resource.WirelessDeviceLimitHasBeenReached;
                        IsValid = false;
                    }
                    _user.IsVisible = true;
                    _user.SelectedItem = _users[0];
                }
                else if (_wirelessDeviceService.IsOutput(wirelessDevice))
                {
                    // A siren takes an output number and, on panels where sirens use zones, also a
                    // zone line.
                    CurrentDeviceLineType = DeviceLineType.WirelessOutput;
                    countInfo = SirensInfo;
                    _deviceZoneName.IsVisible = true;
                    _outputZoneNumber.IsVisible = true;
                    _inputZoneNumber.IsVisible = Support.WirelessSirenWithZones;
                    if (_outputZones.Count == 0)
                    {
                        ZonesInfo = Resource.AllOutputZonesOccupied;
                        IsValid = false;
                    }
                    else if (Support.WirelessSirenWithZones && _inputZones.Count == 0)
                    {
                        ZonesInfo = Resource.AllInputZonesOccupied;
                        IsValid = false;
                    }
                }
                else
                {
                    CurrentDeviceLineType = DeviceLineType.WirelessInput;
                    _deviceZoneName.IsVisible = true;
                    _inputZoneNumber.IsVisible = true;
                    if (wirelessDevice.Type == WirelessDeviceType.Keypad)
                    {
                        countInfo = KeypadsInfo;
                        // A keypad for several partitions is put in all of them, so only a
                        // single-partition keypad is offered the partition choice, preset to the
                        // first default partition no keypad holds yet.
                        _partition.IsVisible = !((wirelessDevice as Keypad)?.SupportMultiPartitions ?? false);
                        _partition.SelectedItem = _defaultKeyboardPartition == 0
                            ? _keyboardPartitions[0]
                            : _defaultKeyboardPartition;
                    }
                    else
                    {
                        countInfo = wirelessDevice.Type == WirelessDeviceType.Pir30i ? DetectorsPircamInfo : DetectorsInfo;
                    }

                    if (_inputZones.Count == 0 || !_inputService.IsAvailableWirelessLine())
                    {
                        ZonesInfo = Resource.AllInputZonesOccupied;
                        IsValid = false;
                    }
                }

                IsCorrectDevice = true;
                return wirelessDevice + countInfo;
            }
        }
    }
}
