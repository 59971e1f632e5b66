/*
 * The CPX200NB control panel: cellular communicator, 8 wired zones, wireless zones and outputs on
 * 433 MHz, remote controllers. The constructor fills in the counts, feature flags and hardware
 * rule that the shared device code reads.
 */
namespace Application.Core.Domain.Device.CpxDevice.Models
{
    /// <summary>
    /// Device() and CpxDeviceBase() run before this constructor, so the Counts and Properties
    /// assigned here replace the empty ones Device() made, while the lists and smart-home
    /// configuration CpxDeviceBase created stay in place.
    /// </summary>
    public class Cpx200nb : CpxDeviceBase
    {
        /// <summary>
        /// Constant model type, returned through the abstract Device.Type.
        /// </summary>
        public override DeviceType Type => DeviceType.CPX200NB;

        public Cpx200nb()
        {
            Supported = true;
            // Zones is the sum of the inputs, 8 wired + 24 wireless = 32. With WiredOutputs = 2,
            // WirelessOutputIdToNumber maps wireless output id 0 to number 3 and the last id, 7,
            // to 10. SmartTags and SmartDevices are not set, so they stay 0 and the model has
            // none.
            Counts = new DeviceCounts
            {
                Zones = 32,
                WiredInputs = 8,
                WirelessInputs = 24,
                WiredOutputs = 2,
                WirelessOutputs = 8,
                Partitions = 4,
                Users = 32,
                RemoteControllers = 32,
                WiredKeypads = 4,
                WirelessKeypads = 4,
                SmsForwards = 5,
                SmsMessagesTotal = 16,
                SmsCustomMessageLength = 160,
                SmsStatusMessagesTotal = 160,
                SmsNotifications = 5,
                AuthorizedSmsPhoneNumbers = 5
            };
            // Support lists only the flags that are true; every omitted one, such as DualSim or
            // SmartDevices, keeps its false default. CanImportFrom and
            // MinimumRecommendedFirmwareVersion are not set, so they stay an empty array and null.
            // Matches accepts a decoded product id with the CP family byte, 8 inputs, 2 outputs
            // and 4 partitions, and is not written to JSON.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    UserCode = true,
                    Users = true,
                    UserName = true,
                    UserCategory = true,
                    WirelessDevice = true,
                    AnyWirelessDevices = true,
                    DevicesWithZonesSeparate = true,
                    WirelessKeypad = true,
                    WiredKeypad = true,
                    RemoteController = true,
                    WirelessSiren = true,
                    WirelessSirenWithoutZones = true,
                    Chime = true,
                    AlarmMemory = true,
                    PartitionAutoArming = true,
                    AccessCodeLength = true,
                    UserOldSnapCommands = true,
                    ContactId = true,
                    EmergencyButtons = true,
                    QuickArming = true,
                    PreventArming = true,
                    UseDuressCode = true,
                    ControlPanelSettingsKeypadAndRemotesBothSupported = true,
                    AC = true,
                    Battery = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 16384,
                    Matches = hw => hw.Family == DeviceFamily.CP && hw.Inputs == 8 && hw.Outputs == 2 && hw.Partitions == 4,
                    RecvBufferSize = 512,
                    BuiltInModules = new[] { DeviceModule.RADIO_433 }
                },
                LogoImageName = "CallistoW",
                BlankFileName = "blank_cpx200nb",
                EventsFileName = "Events_CPX"
            };
        }
    }
}
