/*
 * The EPX400 transmitter: cellular, Ethernet and phone line, recognised by the u-blox modem on a
 * 9-input, 3-output LX board. The constructor fills in the counts, feature flags and hardware
 * rule that the shared device code reads.
 */
namespace Application.Core.Domain.Device.Transmitters.EpxDevices.Models
{
    /// <summary>
    /// Device() runs before this constructor, so the Counts and Properties assigned here replace
    /// the empty ones it created.
    /// </summary>
    public class Epx400 : EpxDevice
    {
        /// <summary>
        /// Constant model type, returned through the abstract Device.Type.
        /// </summary>
        public override DeviceType Type => DeviceType.EPX400;

        public Epx400()
        {
            Supported = true;
            // All 9 zones are wired inputs, because WirelessInputs stays 0. Counts that are left
            // out, such as Users and RemoteControllers, also stay 0. SmsMessagesTotal is 2000,
            // against 16 on the CPX panels.
            Counts = new DeviceCounts
            {
                Zones = 9,
                WiredInputs = 9,
                WiredOutputs = 3,
                Partitions = 2,
                SmsForwards = 5,
                SmsMessagesTotal = 2000,
                SmsCustomMessageLength = 160,
                SmsStatusMessagesTotal = 160,
                SmsNotifications = 5,
                AuthorizedSmsPhoneNumbers = 5,
                ExternalInputs = 2,
                WiredOutputPhoneNumbers = 10
            };
            // Matches needs the LX family byte, three product-version flags (bit 12 platform-C
            // module, bit 8 DTMF, bit 11 ringer module), a low byte equal to the modem value named
            // in the rule, and product-id bytes of 9 inputs, 3 outputs and 2 partitions. The A20CU
            // variant repeats every other test, so the modem byte alone decides between the two.
            // CanImportFrom is not set, so it stays an empty array.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    Ethernet = true,
                    DNS = true,
                    ExtendedEthernetValues = true,
                    ExternalPhoneLine = true,
                    PSTN = true,
                    PhoneLineNonVolatileEvents = true,
                    NonVolatileEvents = true,
                    UserCode = true,
                    MonitorCode = true,
                    FirmwareCode = true,
                    SiaIpDc09 = true,
                    ChannelPriorities = true,
                    SmsModeAfterFailedConnectionAttempts = true,
                    AC = true,
                    DC = true,
                    Battery = true,
                    NewWiredOutputPhoneNumbers = true,
                    AdvancedInstaller = true,
                    TemporarilyBlockAccessAfterFailures = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.LX && hw.HasPlatformCBasedModule && hw.HasDTMF && hw.HasRingerModule
                    && hw.Modem == DeviceModem.UBLOX_MODEM && hw.Inputs == 9 && hw.Outputs == 3 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "ClassicT",
                BlankFileName = "blank_epx400",
                EventsFileName = "Events_LX"
            };
        }
    }
}
