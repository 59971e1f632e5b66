/*
 * The CPX300W control panel: Ethernet, Wi-Fi and cellular channels, extension modules, smart-home
 * devices and photo detectors. The constructor fills in the counts, feature flags and hardware
 * rule that the shared device code reads.
 */
namespace Application.Core.Domain.Device.CpxDevice.Models
{
    /// <summary>
    /// Base constructors run before this one, so the Counts and Properties assigned here replace
    /// the empty objects Device() made, and the CpxDeviceBase collections start empty.
    /// </summary>
    public class Cpx300w : CpxDeviceBase
    {
        /// <summary>
        /// Constant model type, returned through the abstract Device.Type.
        /// </summary>
        public override DeviceType Type => DeviceType.CPX300W;

        public Cpx300w()
        {
            Supported = true;
            // Zones = 16 wired + 48 wireless = 64. WiredOutputs = 4 means wireless output id 0 is
            // output number 5 and the last of the 16, id 15, is number 20. Of the three CPX
            // models, only this one sets SmartDevices, the smart-home sector, trigger and action
            // counts, and WirelessInputsDetectorsPircam.
            Counts = new DeviceCounts
            {
                Zones = 64,
                WiredInputs = 16,
                WirelessInputs = 48,
                WirelessInputsDetectorsPircam = 8,
                WiredOutputs = 4,
                WirelessOutputs = 16,
                Partitions = 8,
                Users = 64,
                RemoteControllers = 64,
                SmartTags = 64,
                SmartDevices = 32,
                SmartHomeSectors = 16,
                SmartHomeAvailableSectors = 16,
                SmartHomeTriggersPerModel = 8,
                SmartHomeActionsPerModel = 8,
                WiredKeypads = 4,
                WirelessKeypads = 8,
                SmsForwards = 5,
                SmsMessagesTotal = 16,
                SmsCustomMessageLength = 160,
                SmsStatusMessagesTotal = 160,
                SmsNotifications = 5,
                AuthorizedSmsPhoneNumbers = 5
            };
            // Support turns on the Ethernet, Wi-Fi and smart-home flags that CPX200NB and
            // CPX230NWB leave false, and sets UserNewSnapCommands instead of UserOldSnapCommands.
            // Matches needs a CP board with 16 inputs, 4 outputs and 8 partitions, so a
            // 4-partition board of the same size matches CPX230NWB instead. BuiltInModules lists
            // two modules and, unlike Matches, carries no JsonIgnore. CanImportFrom names both
            // smaller CPX models.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    DualSim = true,
                    Ethernet = true,
                    Wifi = true,
                    DNS = true,
                    ExtendedEthernetValues = true,
                    ChannelPriorities = true,
                    SiaIpDc09 = true,
                    ContactId = true,
                    SmsModeAfterFailedConnectionAttempts = true,
                    UserCode = true,
                    Users = true,
                    UserName = true,
                    UserCategory = true,
                    UserNewSnapCommands = true,
                    WirelessDevice = true,
                    AnyWirelessDevices = true,
                    DevicesWithZonesSeparate = true,
                    WirelessKeypad = true,
                    WiredKeypad = true,
                    KP32 = true,
                    RemoteController = true,
                    PelvivioKey = true,
                    WirelessSiren = true,
                    WirelessSirenWithZones = true,
                    PirCam = true,
                    PhotoServer = true,
                    ServerWWW = true,
                    SmartDevices = true,
                    SmartHomeConfiguration = true,
                    SmartConnect = true,
                    SnapL = true,
                    ExtensionModules = true,
                    EmiJsonConfiguration = true,
                    Chime = true,
                    AlarmMemory = true,
                    AlarmUsingLED = true,
                    AlarmHistoryNotificationDisabling = true,
                    PartitionAutoArming = true,
                    PartitionArmingModeInsteadInputsInterlockingStates = true,
                    AccessCodeLength = true,
                    EmergencyButtons = true,
                    QuickArming = true,
                    PreventArming = true,
                    UseDuressCode = true,
                    TemporarilyBlockAccessAfterFailures = true,
                    FirmwareCode = true,
                    MonitorCode = true,
                    AC = true,
                    Battery = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 16384,
                    Matches = hw => hw.Family == DeviceFamily.CP && hw.Inputs == 16 && hw.Outputs == 4 && hw.Partitions == 8,
                    RecvBufferSize = 512,
                    BuiltInModules = new[] { DeviceModule.RADIO_868, DeviceModule.SMART_HOME }
                },
                CanImportFrom = new[] { DeviceType.CPX200NB, DeviceType.CPX230NWB },
                LogoImageName = "Cpx300w",
                BlankFileName = "blank_cpx300w",
                EventsFileName = "Events_CPX"
            };
        }
    }
}
