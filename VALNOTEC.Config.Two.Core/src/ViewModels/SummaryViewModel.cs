/*
 * Builds the summary screen's state from the connected panel: device identity, version strings,
 * extension modules, lock groups, monitoring channels, and current-versus-maximum counts for
 * users, remotes, tags, devices, zones, outputs and partitions. ViewAppearing captures the
 * authorization type, device properties and dual-SIM flag, then calls RefreshSummary.
 * RefreshSummary runs only the sections that the message's flags select and then raises change
 * notification for every property at once. RefreshSummary also runs whenever a
 * RefreshSummaryMessage is published, and a NewConfigurationMessage rereads the dual-SIM option
 * from the configuration memory map. Current counts come from the input, output, remote and tag
 * services or from collection sizes on the observable device, and limits come from the device's
 * Counts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Monitoring;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using MvvmCross.Plugin.Messenger;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Device;
using Application.Core.Domain.Connection;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain;
using VALNOTEC.Config.Two.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The auto-property setters are private and raise no notification themselves, so the view only
    /// sees new values after RefreshSummary calls RaiseAllPropertiesChanged.
    /// </summary>
    public class SummaryViewModel : BaseViewModel
    {
        /// <summary>
        /// Backing field for IsDualSim; the constructor and ViewAppearing write it directly, which
        /// skips the description notifications that the property setter raises.
        /// </summary>
        private bool _IsDualSim;
        /// <summary>
        /// All reads go through these injected services or through _context, which holds the
        /// connected panel's current context and its observable device model.
        /// </summary>
        private readonly IInputService _inputService;
        private readonly IRemoteControllerService _remoteControllerService;
        private readonly IWiredOutputService _wiredOutputService;
        private readonly ISmartTagService _smartTagService;
        private readonly IDataContext _context;
        private readonly IFirmwareService _firmwareService;
        private readonly IMemoryMapService _memoryMapService;

        #region View model properties
        /// <summary>
        /// Each channel exposes an active flag and a display string per server, and its combined
        /// flag is true when either server is active.
        /// </summary>
        public bool EthernetPrimaryActive { get; private set; }
        public bool EthernetBackupActive { get; private set; }
        public string EthernetPrimaryServer { get; private set; }
        public string EthernetBackupServer { get; private set; }
        public bool EthernetActive => EthernetPrimaryActive || EthernetBackupActive;

        public bool WiFiPrimaryActive { get; private set; }
        public bool WiFiBackupActive { get; private set; }
        public string WiFiPrimaryServer { get; private set; }
        public string WiFiBackupServer { get; private set; }
        public bool WiFiActive => WiFiPrimaryActive || WiFiBackupActive;

        public bool SmsModePrimaryActive { get; private set; }
        public bool SmsModeBackupActive { get; private set; }
        public string SmsModePrimaryPhoneNumber { get; private set; }
        public string SmsModeBackupPhoneNumber { get; private set; }
        /// <summary>
        /// On a dual-SIM panel the two SMS numbers are labelled per SIM; otherwise they are
        /// labelled primary and backup.
        /// </summary>
        public string SmsModePrimaryDescription => IsDualSim ? Resource.SIM1 : Resource.PrimaryServer;
        public string SmsModeBackupDescription => IsDualSim ? Resource.SIM2 : Resource.BackupServer;
        public bool SmsModeActive => SmsModePrimaryActive || SmsModeBackupActive;

        public bool CellularPrimaryActive { get; private set; }
        public bool CellularBackupActive { get; private set; }
        public string CellularPrimaryServer { get; private set; }
        public string CellularBackupServer { get; private set; }
        /// <summary>
        /// The SIM label replaces the {0} placeholder in ServerTemplate, giving a per-SIM server
        /// caption on dual-SIM panels.
        /// </summary>
        public string CellularPrimaryDescription => IsDualSim ? Resource.ServerTemplate.Replace("{0}", Resource.SIM1) : Resource.PrimaryServer;
        public string CellularBackupDescription => IsDualSim ? Resource.ServerTemplate.Replace("{0}", Resource.SIM2) : Resource.BackupServer;
        public bool CellularActive => CellularPrimaryActive || CellularBackupActive;

        /// <summary>
        /// DetectorsMax and ZonesMax are both read from Counts.Zones in RefreshDevices.
        /// </summary>
        public int DetectorsCurrent { get; private set; }
        public int DetectorsMax { get; private set; }
        public int DetectorsPircamCurrent { get; private set; }
        public int DetectorsPircamMax { get; private set; }
        public int ZonesCurrent { get; private set; }
        public int ZonesMax { get; private set; }
        public int KeypadsCurrent { get; private set; }
        public int KeypadsMax { get; private set; }
        public int SirensCurrent { get; private set; }
        public int SirensMax { get; private set; }

        public int UsersCurrent { get; private set; }
        public int UsersMax { get; private set; }
        public int RemotesCurrent { get; private set; }
        public int RemotesMax { get; private set; }
        public int SmartTagsCurrent { get; private set; }
        public int SmartTagsMax { get; private set; }
        public int SmartDevicesCurrent { get; private set; }
        public int SmartDevicesMax { get; private set; }

        /// <summary>
        /// These totals feed the combined progress bar; e.g. 3 detectors and 2 keypads give 5,
        /// adding 1 PIR camera gives 6 for three groups, and adding 2 sirens gives 8 for four
        /// groups.
        /// </summary>
        public int TotalCurrentTwoGroups => DetectorsCurrent + KeypadsCurrent;
        public int TotalCurrentThreeGroups => DetectorsCurrent + KeypadsCurrent + DetectorsPircamCurrent;
        public int TotalCurrentFourGroups => DetectorsCurrent + KeypadsCurrent + DetectorsPircamCurrent + SirensCurrent;

        public string Model { get; private set; }
        public string SerialNumber { get; private set; }
        public string Firmware { get; private set; }
        public string Hardware { get; private set; }
        public string Modules { get; private set; }
        public string Locks { get; private set; }

        public int WiredInputsCurrent { get; private set; }
        public int WiredInputsMax { get; private set; }
        public int WiredOutputsCurrent { get; private set; }
        public int WiredOutputsMax { get; private set; }
        public int PartitionsCurrent { get; private set; }
        public int PartitionsMax { get; private set; }
        /// <summary>
        /// IsInstallerMode and DeviceProperties are set in ViewAppearing and read by RefreshDevices
        /// and RefreshMain, so those refreshes depend on ViewAppearing having run first.
        /// </summary>
        public bool IsInstallerMode { get; private set; }
        public Application.Core.Domain.Device.DeviceProperties DeviceProperties { get; private set; }
        /// <summary>
        /// Set only in ViewAppearing, from the panel's wireless support flags.
        /// </summary>
        public bool ShowTotalProgressBar { get; set; }

        /// <summary>
        /// The setter announces the four description properties because they are computed from this
        /// flag and have no setters of their own.
        /// </summary>
        private bool IsDualSim
        {
            get { return _IsDualSim; }
            set
            {
                _IsDualSim = value;
                RaisePropertyChanged("CellularPrimaryDescription");
                RaisePropertyChanged("CellularBackupDescription");
                RaisePropertyChanged("SmsModePrimaryDescription");
                RaisePropertyChanged("SmsModeBackupDescription");
            }
        }

        #endregion

        //-- Contructor
        public SummaryViewModel(IInputService inputService, IWiredOutputService wiredOutputService, ISmartTagService smartTagService, 
                                IDataContext context, IFirmwareService firmwareService, IRemoteControllerService remoteControllerService,
                                IMemoryMapService memoryMapService)
        {
            _inputService = inputService;
            _wiredOutputService = wiredOutputService;
            _smartTagService = smartTagService;
            _context = context;
            _firmwareService = firmwareService;
            _remoteControllerService = remoteControllerService;
            _memoryMapService = memoryMapService;

            Title = Resource.Summary;
            // The screen uses the single-SIM labels until Initialize or ViewAppearing supplies the
            // real flag.
            _IsDualSim = false;

            // Subscriptions
            _subscriptionTokens.Add(this._messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
            // MvxReference.Strong makes the messenger hold both handler delegates strongly, and
            // the returned tokens are kept in _subscriptionTokens because each subscription is
            // tied to its token.
            _subscriptionTokens.Add(_messenger.Subscribe<RefreshSummaryMessage>(RefreshSummary, MvxReference.Strong));
        }

        /// <summary>
        /// Reads CpxGlobalOptions from the current configuration's memory map and assigns the
        /// dual-SIM option through the property, so the four description labels are re-announced to
        /// the view.
        /// </summary>
        public void Initialize(NewConfigurationMessage message)
        {
            // We get the global parameter object so we can show the cellular channel information accordingly
            Application.Core.Domain.MemoryMap.Config config = _context.CurrentContext.Config;
            CpxGlobalOptions globalOptions = _memoryMapService.GetParam<CpxGlobalOptions>(config);
            IsDualSim = globalOptions.IsDualSimEnable;
        }

        public override void ViewAppearing()
        {
            // Only the Installer authorization type counts as installer mode, which empties the
            // lock list built in RefreshMain.
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            DeviceProperties = _context.CurrentContext.Properties;

            // This writes the field, not the property; the descriptions still reach the view
            // because RefreshSummary ends with RaiseAllPropertiesChanged.
            _IsDualSim = _context.ObservableDevice.IsDualSim;

            // The total bar is shown when any wireless device class is supported; sirens count
            // only when the panel supports both wireless sirens and sirens with zones.
            ShowTotalProgressBar = DeviceProperties.Support.WirelessDevice ||
                                    DeviceProperties.Support.WirelessKeypad ||
                                    DeviceProperties.Support.PirCam ||
                                    (DeviceProperties.Support.WirelessSirenWithZones && DeviceProperties.Support.WirelessSiren);

            // Runs the same refresh that a published RefreshSummaryMessage triggers, covering
            // whichever sections the new message's flags select.
            RefreshSummary(new RefreshSummaryMessage(this));
        }

        #region Private methods

        /// <summary>
        /// Each flag selects one independent section, and the single RaiseAllPropertiesChanged at
        /// the end pushes every refreshed value to the view.
        /// </summary>
        private void RefreshSummary(RefreshSummaryMessage message)
        {
            if (message.RefreshMain)
            {
                RefreshMain();
            }
            if (message.RefreshUsers)
            {
                RefreshUsers();
            }
            if (message.RefreshDevices)
            {
                RefreshDevices();
            }
            if (message.RefreshChannels)
            {
                RefreshChannels();
            }

            this.RaiseAllPropertiesChanged();
        }

        private void RefreshChannels()
        {
            RefreshWifiChannel();
            RefreshEthernetChannel();
            RefreshCellularNetworkChannel();
            RefreshSmsModeChannel();
        }

        private void RefreshWifiChannel()
        {
            // SingleOrDefault throws if the device lists more than one Wi-Fi channel; a missing
            // channel, or one that is not a WifiChannel, yields null and turns both servers off.
            var wifi = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Wifi) as WifiChannel;

            if (wifi != null)
            {
                WiFiPrimaryActive = wifi.PrimaryServer.IsActive;
                if (WiFiPrimaryActive)
                {
                    // A server flagged active counts as active only when both its address and its
                    // port are non-empty.
                    if ((string.IsNullOrEmpty(wifi.PrimaryServer.Address)) || (string.IsNullOrEmpty(wifi.PrimaryServer.Port)))
                    {
                        WiFiPrimaryActive = false;
                    }
                    else
                    {
                        // The display form is address, colon, space, port; e.g. address host and port
                        // 5000 give host: 5000.
                        WiFiPrimaryServer = wifi.PrimaryServer.Address + ": " + wifi.PrimaryServer.Port;
                    }
                }

                WiFiBackupActive = wifi.BackupServer.IsActive;
                if (WiFiBackupActive)
                {
                    if ((string.IsNullOrEmpty(wifi.BackupServer.Address)) || (string.IsNullOrEmpty(wifi.BackupServer.Port)))
                    {
                        WiFiBackupActive = false;
                        return;
                    }

                    WiFiBackupServer = wifi.BackupServer.Address + ": " + wifi.BackupServer.Port;
                }
            }
            else
            {
                WiFiPrimaryActive = WiFiBackupActive = false;
            }
        }

        private void RefreshEthernetChannel()
        {
            // Same rules as the Wi-Fi channel: at most one Ethernet channel may exist, and a
            // server shows as active only with both address and port set.
            var ethernet = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Ethernet) as EthernetChannel;

            if (ethernet != null)
            {
                EthernetPrimaryActive = ethernet.PrimaryServer.IsActive;
                if (EthernetPrimaryActive)
                {
                    if ((string.IsNullOrEmpty(ethernet.PrimaryServer.Address)) || (string.IsNullOrEmpty(ethernet.PrimaryServer.Port)))
                    {
                        EthernetPrimaryActive = false;
                    }
                    else
                    {
                        EthernetPrimaryServer = ethernet.PrimaryServer.Address + ": " + ethernet.PrimaryServer.Port;
                    }
                }

                EthernetBackupActive = ethernet.BackupServer.IsActive;
                if (EthernetBackupActive)
                {
                    if ((string.IsNullOrEmpty(ethernet.BackupServer.Address)) || (string.IsNullOrEmpty(ethernet.BackupServer.Port)))
                    {
                        EthernetBackupActive = false;
                        return;
                    }

                    EthernetBackupServer = ethernet.BackupServer.Address + ": " + ethernet.BackupServer.Port;
                }
            }
            else
            {
                EthernetPrimaryActive = EthernetBackupActive = false;
            }
        }

        private void RefreshCellularNetworkChannel()
        {
            // Follows the Wi-Fi rules; the view labels these servers with the dual-SIM-dependent
            // cellular descriptions.
            var cellular = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.CellularNetwork) as CellularNetworkChannel;

            if (cellular != null)
            {
                CellularPrimaryActive = cellular.PrimaryServer.IsActive;
                if (CellularPrimaryActive)
                {
                    if ((string.IsNullOrEmpty(cellular.PrimaryServer.Address)) || (string.IsNullOrEmpty(cellular.PrimaryServer.Port)))
                    {
                        CellularPrimaryActive = false;
                    }
                    else
                    {
                        CellularPrimaryServer = cellular.PrimaryServer.Address + ": " + cellular.PrimaryServer.Port;
                    }
                }

                CellularBackupActive = cellular.BackupServer.IsActive;
                if (cellular.BackupServer.IsActive)
                {
                    if ((string.IsNullOrEmpty(cellular.BackupServer.Address)) || (string.IsNullOrEmpty(cellular.BackupServer.Port)))
                    {
                        CellularBackupActive = false;
                        return;
                    }

                    CellularBackupServer = cellular.BackupServer.Address + ": " + cellular.BackupServer.Port;
                }
            }
            else
            {
                CellularPrimaryActive = CellularBackupActive = false;
            }
        }

        private void RefreshSmsModeChannel()
        {
            var sms = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Sms) as SmsModeChannel;

            if (sms != null)
            {
                // The primary SMS slot has no active switch: it is active exactly when its phone
                // number is non-empty.
                SmsModePrimaryActive = !string.IsNullOrEmpty(sms.PrimaryServer.PhoneNumber);
                SmsModePrimaryPhoneNumber = sms.PrimaryServer.PhoneNumber;

                // The backup slot is considered only when the observable device reports dual SIM,
                // and then only if it has a non-empty number.
                SmsModeBackupActive = _context.ObservableDevice.IsDualSim;
                if (SmsModeBackupActive)
                {
                    if (string.IsNullOrEmpty(sms.BackupServer.PhoneNumber))
                    {
                        SmsModeBackupActive = false;
                        return;
                    }
                    SmsModeBackupPhoneNumber = sms.BackupServer.PhoneNumber;
                }
            }
            else
            {
                SmsModePrimaryActive = SmsModeBackupActive = false;
            }
        }

        private void RefreshUsers()
        {
            // A null user list counts as zero, and the limit comes from the device's Counts table.
            UsersCurrent = (_context.ObservableDevice.Users?.Count).GetValueOrDefault();
            UsersMax = _context.ObservableDevice.Counts.Users;

            // Remote and smart tag counts and limits both come from their services rather than
            // from device collections.
            RemotesCurrent = _remoteControllerService.GetCurrentCountRemotes();
            RemotesMax = _remoteControllerService.GetMaxCountRemotes();

            SmartTagsCurrent = _smartTagService.GetCurrentCountSmartTags();
            SmartTagsMax = _smartTagService.GetMaxCountSmartTags();
        }

        private void RefreshDevices()
        {
            DetectorsCurrent = _inputService.GetCurrentCountDetectors();
            DetectorsMax = _context.ObservableDevice.Counts.Zones;

            DetectorsPircamCurrent = _inputService.GetCurrentCountDetectorsPircam();
            DetectorsPircamMax = _context.ObservableDevice.Counts.WirelessInputsDetectorsPircam;

            KeypadsCurrent = _inputService.GetCurrentCountKeypads();
            KeypadsMax = _context.ObservableDevice.Counts.WirelessKeypads;

            SirensCurrent = _inputService.GetCurrentCountSirens();
            SirensMax = _context.ObservableDevice.Counts.WirelessOutputs;

            WiredInputsCurrent = _inputService.GetCurrentCountWired();
            WiredInputsMax = _context.ObservableDevice.Counts.WiredInputs;

            // Zones in use are the sum of every input kind; e.g. 3 detectors, 1 PIR camera, 2
            // keypads and 4 wired inputs give 10, and on a panel supporting sirens with zones, 2
            // sirens raise it to 12.
            ZonesCurrent = DetectorsCurrent + DetectorsPircamCurrent + KeypadsCurrent + WiredInputsCurrent;

            if (DeviceProperties.Support.WirelessSirenWithZones)
            {
                ZonesCurrent += SirensCurrent;
            }
            ZonesMax = _context.ObservableDevice.Counts.Zones;

            // The totals are computed properties whose inputs raise nothing when set, so they are
            // announced explicitly here.
            RaisePropertyChanged(() => TotalCurrentTwoGroups);
            RaisePropertyChanged(() => TotalCurrentThreeGroups);
            RaisePropertyChanged(() => TotalCurrentFourGroups);
        }

        private void RefreshMain()
        {
            // Model is the enum description of the device type, and the serial number is formatted
            // with ToString.
            Model = _context.ObservableDevice.Type.EnumDescriptionToString();
            SerialNumber = _context.CurrentContext.SerialNumber.ToString();

            // The hardware and firmware strings are updated only when the context holds a value;
            // when it is null, the previous text stays shown.
            if (_context.CurrentContext.Hardware != null)
            {
                Hardware = _firmwareService.ParseVersionNumber(_firmwareService.GetFirmware(_context.CurrentContext.Hardware.Value));
            }

            if (_context.CurrentContext.Firmware != null)
            {
                Firmware = _firmwareService.ParseVersionNumber(_firmwareService.GetFirmware(_context.CurrentContext.Firmware.Value));
            }

            // Maps each lockable group's display label to its current locked state from
            // SummaryHelper.
            var groups = new Dictionary<string, bool>
            {
                {Resource.PremisesArming, SummaryHelper.IsPremisesLocked },
                {Resource.CommunicationParameters, SummaryHelper.IsCommunicationParametersLocked },
                {Resource.DefaultsRestoral, SummaryHelper.IsDefaultsRestoralLocked },
                {Resource.WWWServer, SummaryHelper.IsEmbeddedWWWServerLocked },
            };

            // Labels of the locked groups are joined with a comma and a space; e.g. if only
            // premises arming and the WWW server are locked, the text holds just those two labels.
            // The text is empty when the panel has no lock support or the user is an installer.
            Locks = DeviceProperties.Support.Locks && !IsInstallerMode ? 
                       string.Join(", ", groups.Where(e => e.Value).Select(e => e.Key)) : 
                       string.Empty;

            // Lists the attached modules not found among the hardware's built-in modules, as enum
            // descriptions; DeviceProperties is read when the function runs.
            IEnumerable<string> GetCurrentExtensionModules()
            {
                return _context.CurrentContext.Modules
                    .Where(module => !Array.Exists(DeviceProperties.Hardware.BuiltInModules, e => e == module))
                    .Select(m => m.EnumDescriptionToString());
            }

            // Empty when extension modules are unsupported or no modules are attached; if every
            // attached module is built in, the join also yields an empty string.
            Modules = DeviceProperties.Support.ExtensionModules && _context.CurrentContext.Modules.Any() ?
                 string.Join(", ", GetCurrentExtensionModules()) :
                 string.Empty;

            WiredOutputsCurrent = _wiredOutputService.GetCurrentCountWired();
            WiredOutputsMax = _context.ObservableDevice.Counts.WiredOutputs;

            // A null collection counts as zero, as with users.
            PartitionsCurrent = (_context.ObservableDevice.Partitions?.Count).GetValueOrDefault();
            PartitionsMax = _context.ObservableDevice.Counts.Partitions;

            SmartDevicesCurrent = (_context.ObservableDevice.SmartDevices?.Count).GetValueOrDefault();
            SmartDevicesMax = _context.ObservableDevice.Counts.SmartDevices;
        }
        #endregion
    }
}
