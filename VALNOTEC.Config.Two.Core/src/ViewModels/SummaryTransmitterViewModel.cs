/*
 * Builds the transmitter summary screen from the open configuration: device identity, version
 * strings, the monitoring protocol, the monitoring channels and current-versus-maximum counts for
 * wired inputs, wired outputs and partitions. ViewAppearing reads the dual-SIM flag and calls
 * RefreshSummary, which also runs whenever a RefreshSummaryMessage is published; it refreshes the
 * sections selected by the message and then raises change notification for every property.
 */
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.ConnectionChannel.ConnectionChannelTypes;
using Application.Core.Domain.Monitoring;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// As in SummaryViewModel, the setters raise no notification themselves; the view sees new
    /// values after RefreshSummary calls RaiseAllPropertiesChanged.
    /// </summary>
    public class SummaryTransmitterViewModel : BaseViewModel
    {
        /// <summary>
        /// The services give the current wired input and output counts and turn raw version values
        /// into display text; the context supplies the device and its stored configuration.
        /// </summary>
        private readonly IInputService _inputService;
        private readonly IWiredOutputService _wiredOutputService;
        private readonly IDataContext _context;
        private readonly IFirmwareService _firmwareService;

        #region View model properties

        /// <summary>
        /// Ethernet, Wi-Fi and cellular each have a primary and a backup pair of flags and server
        /// texts, filled by the channel refresh methods below.
        /// </summary>
        public bool EthernetPrimaryActive { get; private set; }
        public bool EthernetBackupActive { get; private set; }
        public string EthernetPrimaryServer { get; private set; }
        public string EthernetBackupServer { get; private set; }
        /// <summary>
        /// True when either server passed IsServerActive; for example, an active primary with no
        /// port and an inactive backup give false.
        /// </summary>
        public bool EthernetActive => EthernetPrimaryActive || EthernetBackupActive;

        public bool WiFiPrimaryActive { get; private set; }
        public bool WiFiBackupActive { get; private set; }
        public string WiFiPrimaryServer { get; private set; }
        public string WiFiBackupServer { get; private set; }
        public bool WiFiActive => WiFiPrimaryActive || WiFiBackupActive;

        /// <summary>
        /// For SMS the texts are phone numbers rather than address and port.
        /// </summary>
        public bool SmsModePrimaryActive { get; private set; }
        public bool SmsModeBackupActive { get; private set; }
        public string SmsModePrimaryPhoneNumber { get; private set; }
        public string SmsModeBackupPhoneNumber { get; private set; }
        /// <summary>
        /// On a dual-SIM transmitter the two SMS numbers are labelled per SIM; otherwise they are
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
        /// The SIM label is inserted by replacing the literal {0} in the template text; without
        /// dual SIM the plain primary and backup server labels are used.
        /// </summary>
        public string CellularPrimaryDescription => IsDualSim ? Resource.ServerTemplate.Replace("{0}", Resource.SIM1) : Resource.PrimaryServer;
        public string CellularBackupDescription => IsDualSim ? Resource.ServerTemplate.Replace("{0}", Resource.SIM2) : Resource.BackupServer;
        public bool CellularActive => CellularPrimaryActive || CellularBackupActive;

        public string Model { get; private set; }
        public string SerialNumber { get; private set; }
        public string Firmware { get; private set; }
        public string Hardware { get; private set; }
        public string Protocol { get; private set; }

        public int WiredInputsCurrent { get; private set; }
        public int WiredInputsMax { get; private set; }
        public int WiredOutputsCurrent { get; private set; }
        public int WiredOutputsMax { get; private set; }
        public int PartitionsCurrent { get; private set; }
        public int PartitionsMax { get; private set; }

        /// <summary>
        /// Updated only in ViewAppearing, so a refresh triggered by a message uses the value read
        /// at the last appearance.
        /// </summary>
        public bool IsDualSim { get; private set; }

        #endregion

        //-- Contructor
        public SummaryTransmitterViewModel(IInputService inputService, IWiredOutputService wiredOutputService,
                                           IDataContext context, IFirmwareService firmwareService)
        {
            _inputService = inputService;
            _wiredOutputService = wiredOutputService;
            _context = context;
            _firmwareService = firmwareService;

            Title = Resource.Summary;

            // Any publisher of RefreshSummaryMessage can trigger a refresh, and the messenger
            // holds this handler strongly.
            _subscriptionTokens.Add(_messenger.Subscribe<RefreshSummaryMessage>(RefreshSummary, MvxReference.Strong));
        }

        public override void ViewAppearing()
        {
            // Read before the refresh because RefreshSmsModeChannel uses it to decide whether the
            // backup number counts, and the SIM-based labels depend on it.
            IsDualSim = _context.ObservableDevice.IsDualSim;

            // Which sections this refreshes depends on the flags the message is created with.
            RefreshSummary(new RefreshSummaryMessage(this));
        }

        #region Private methods

        /// <summary>
        /// A transmitter has no users, remotes or wireless devices, so the users flag selects
        /// nothing here.
        /// </summary>
        private void RefreshSummary(RefreshSummaryMessage message)
        {
            // The transmitter screens and the panel screens share the message; a panel
            // configuration has no transmitter summary to refresh.
            if (_context.TransmitterObservableDevice == null)
            {
                // Nothing is raised either, so the properties keep their previous values;
                // IsDualSim may still have been updated by ViewAppearing.
                return;
            }

            if (message.RefreshMain)
            {
                RefreshMain();
            }
            if (message.RefreshDevices)
            {
                RefreshDevices();
            }
            if (message.RefreshChannels)
            {
                RefreshChannels();
            }

            // Raised even when no section flag is set, which lets computed labels such as
            // SmsModePrimaryDescription follow a changed IsDualSim.
            this.RaiseAllPropertiesChanged();
        }

        private void RefreshMain()
        {
            // Enum values are shown through their description text rather than their names.
            Model = _context.ObservableDevice.Type.EnumDescriptionToString();
            SerialNumber = _context.CurrentContext.SerialNumber.ToString();
            Protocol = _context.ObservableDevice.ProtocolType.EnumDescriptionToString();

            // As on the panel summary, a missing version keeps the previous text.
            if (_context.CurrentContext.Hardware != null)
            {
                // GetFirmware turns the stored raw value into a firmware value, and
                // ParseVersionNumber turns that into the display string; the hardware version goes
                // through the same two steps.
                Hardware = _firmwareService.ParseVersionNumber(_firmwareService.GetFirmware(_context.CurrentContext.Hardware.Value));
            }

            if (_context.CurrentContext.Firmware != null)
            {
                Firmware = _firmwareService.ParseVersionNumber(_firmwareService.GetFirmware(_context.CurrentContext.Firmware.Value));
            }

            // With no partition list, the null count falls back to 0, so the summary shows 0 of
            // the device's maximum.
            PartitionsCurrent = (_context.ObservableDevice.Partitions?.Count).GetValueOrDefault();
            PartitionsMax = _context.ObservableDevice.Counts.Partitions;
        }

        private void RefreshDevices()
        {
            // Current counts come from the services and maximum counts from the device's fixed
            // Counts, so the screen shows, for example, 3 of 8.
            WiredInputsCurrent = _inputService.GetCurrentCountWired();
            WiredInputsMax = _context.ObservableDevice.Counts.WiredInputs;

            WiredOutputsCurrent = _wiredOutputService.GetCurrentCountWired();
            WiredOutputsMax = _context.ObservableDevice.Counts.WiredOutputs;
        }

        private void RefreshChannels()
        {
            // The four refreshes are independent; only the SMS one reads IsDualSim, which
            // ViewAppearing has already set.
            RefreshWifiChannel();
            RefreshEthernetChannel();
            RefreshCellularNetworkChannel();
            RefreshSmsModeChannel();
        }

        /// <summary>
        /// A server counts as active only when it is switched on and has both an address and a
        /// port; its display text is "address: port".
        /// </summary>
        private static bool IsServerActive(bool isActive, string address, string port, out string server)
        {
            // Clearing the out value first means an inactive server also wipes the previous
            // display text.
            server = null;
            if (!isActive || string.IsNullOrEmpty(address) || string.IsNullOrEmpty(port))
            {
                return false;
            }

            // For example, address "host" and port "5000" give "host: 5000".
            server = address + ": " + port;
            return true;
        }

        private void RefreshWifiChannel()
        {
            // A device must hold at most one channel of each type, since SingleOrDefault throws
            // when two match; a channel of the right type that is not a WifiChannel yields null
            // and is treated as absent.
            var wifi = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Wifi) as WifiChannel;

            if (wifi != null)
            {
                WiFiPrimaryActive = IsServerActive(wifi.PrimaryServer.IsActive, wifi.PrimaryServer.Address, wifi.PrimaryServer.Port, out var primary);
                WiFiPrimaryServer = primary;
                WiFiBackupActive = IsServerActive(wifi.BackupServer.IsActive, wifi.BackupServer.Address, wifi.BackupServer.Port, out var backup);
                WiFiBackupServer = backup;
            }
            else
            {
                // Only the flags are reset; the two server texts keep their earlier values, while
                // WiFiActive turns false.
                WiFiPrimaryActive = WiFiBackupActive = false;
            }
        }

        private void RefreshEthernetChannel()
        {
            // Same lookup rules as for Wi-Fi: at most one Ethernet channel, and one that is not an
            // EthernetChannel counts as absent.
            var ethernet = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Ethernet) as EthernetChannel;

            if (ethernet != null)
            {
                EthernetPrimaryActive = IsServerActive(ethernet.PrimaryServer.IsActive, ethernet.PrimaryServer.Address, ethernet.PrimaryServer.Port, out var primary);
                EthernetPrimaryServer = primary;
                EthernetBackupActive = IsServerActive(ethernet.BackupServer.IsActive, ethernet.BackupServer.Address, ethernet.BackupServer.Port, out var backup);
                EthernetBackupServer = backup;
            }
            else
            {
                // As with Wi-Fi, the server texts are left as they were.
                EthernetPrimaryActive = EthernetBackupActive = false;
            }
        }

        private void RefreshCellularNetworkChannel()
        {
            // Same lookup rules as for the other channels, here for the cellular network type.
            var cellular = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.CellularNetwork) as CellularNetworkChannel;

            if (cellular != null)
            {
                CellularPrimaryActive = IsServerActive(cellular.PrimaryServer.IsActive, cellular.PrimaryServer.Address, cellular.PrimaryServer.Port, out var primary);
                CellularPrimaryServer = primary;
                CellularBackupActive = IsServerActive(cellular.BackupServer.IsActive, cellular.BackupServer.Address, cellular.BackupServer.Port, out var backup);
                CellularBackupServer = backup;
            }
            else
            {
                // The server texts keep their earlier values here too.
                CellularPrimaryActive = CellularBackupActive = false;
            }
        }

        private void RefreshSmsModeChannel()
        {
            // The SMS channel has no address or port, so IsServerActive is not used.
            var sms = _context.ObservableDevice.MonitoringChannels.SingleOrDefault(e => e.Type == ChannelType.Sms) as SmsModeChannel;

            if (sms != null)
            {
                // The primary number is active when it is set; the backup number is considered
                // only on a dual-SIM transmitter.
                SmsModePrimaryActive = !string.IsNullOrEmpty(sms.PrimaryServer.PhoneNumber);
                SmsModePrimaryPhoneNumber = sms.PrimaryServer.PhoneNumber;

                SmsModeBackupActive = IsDualSim && !string.IsNullOrEmpty(sms.BackupServer.PhoneNumber);
                // On a single-SIM transmitter, or with an empty backup number, the backup text is
                // cleared to null.
                SmsModeBackupPhoneNumber = SmsModeBackupActive ? sms.BackupServer.PhoneNumber : null;
            }
            else
            {
                // Here the two phone number texts keep their earlier values.
                SmsModePrimaryActive = SmsModeBackupActive = false;
            }
        }
        #endregion
    }
}
