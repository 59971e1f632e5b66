/*
 * The CPX230NWB control panel: cellular communicator, 16 wired zones, 32 zones in all with 868
 * MHz wireless devices, KP32 keypads, smart tags. The constructor fills in the counts, feature
 * flags and hardware rule that the shared device code reads.
 */
namespace Application.Core.Domain.Device.CpxDevice.Models
{
    /// <summary>
    /// Base constructors run first, so the Counts and Properties assigned here replace the empty
    /// ones Device() created, and the collections from CpxDeviceBase remain empty lists.
    /// </summary>
    public class Cpx230nwb : CpxDeviceBase
    {
        /// <summary>
        /// Constant model type, returned through the abstract Device.Type.
        /// </summary>
        public override DeviceType Type => DeviceType.CPX230NWB;

        public Cpx230nwb()
        {
            Supported = true;
            // 16 wired plus 16 wireless inputs give the 32 zones. WiredOutputs = 4 shifts the
            // wireless outputs, so wireless id 0 is output number 5 and id 7 is 12. SmartTags is
            // set to 32, while SmartDevices is left at 0.
            Counts = new DeviceCounts
            {
                Zones = 32,
                WiredInputs = 16,
                WirelessInputs = 16,
                WiredOutputs = 4,
                WirelessOutputs = 8,
                Partitions = 4,
                Users = 32,
                RemoteControllers = 32,
                SmartTags = 32,
                WiredKeypads = 4,
                WirelessKeypads = 4,
                SmsForwards = 5,
                SmsMessagesTotal = 16,
                SmsCustomMessageLength = 160,
                SmsStatusMessagesTotal = 160,
                SmsNotifications = 5,
                AuthorizedSmsPhoneNumbers = 5
            };
            // Matches differs from the CPX300W rule only in partitions: a CP board reporting 16
            // inputs and 4 outputs matches here when it reports 4 partitions and matches CPX300W
            // when it reports 8. CanImportFrom admits a CPX200NB configuration.
            // WirelessSirenWithZones is set where CPX200NB sets WirelessSirenWithoutZones, and
            // omitted flags such as Ethernet and Wifi stay false.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    DualSim = true,
                    UserCode = true,
                    Users = true,
                    UserName = true,
                    UserCategory = true,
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
                    Chime = true,
                    AlarmMemory = true,
                    PartitionAutoArming = true,
                    AccessCodeLength = true,
                    UserOldSnapCommands = true,
                    ContactId = true,
                    SiaIpDc09 = true,
                    EmergencyButtons = true,
                    QuickArming = true,
                    PreventArming = true,
                    UseDuressCode = true,
                    A1D8UserIds = true,
                    A1D8LineNumbers = true,
                    TEOL = true,
                    ControlPanelSettingsKeypadAndRemotesBothSupported = true,
                    AC = true,
                    Battery = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 16384,
                    Matches = hw => hw.Family == DeviceFamily.CP && hw.Inputs == 16 && hw.Outputs == 4 && hw.Partitions == 4,
                    RecvBufferSize = 512,
                    BuiltInModules = new[] { DeviceModule.RADIO_868 }
                },
                CanImportFrom = new[] { DeviceType.CPX200NB },
                LogoImageName = "Callisto32",
                BlankFileName = "blank_cpx230nwb",
                EventsFileName = "Events_CPX"
            };
        }
    }
}
