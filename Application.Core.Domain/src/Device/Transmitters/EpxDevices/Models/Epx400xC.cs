/*
 * The EPX400-xC transmitter: the EPX400 with an RS232 port and a Quectel modem. The constructor
 * fills in the counts, feature flags and hardware rule that the shared device code reads.
 */
namespace Application.Core.Domain.Device.Transmitters.EpxDevices.Models
{
    /// <summary>
    /// The class overrides only Type; everything that sets this model apart from the other
    /// LX-family models is the data the constructor assigns.
    /// </summary>
    public class Epx400xC : EpxDevice
    {
        public override DeviceType Type => DeviceType.EPX400XC;

        public Epx400xC()
        {
            Supported = true;
            // Zones and WiredInputs (9), WiredOutputs (3) and Partitions (2) match the Inputs,
            // Outputs and Partitions the hardware rule requires. If a count is changed here
            // without changing the rule, a device could match this model while having a different
            // number of lines.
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
            // The Matches rule is the strictest of these models. It requires the ringer module,
            // RS232 and the Quectel modem on top of the LX family, the platform C module and DTMF.
            // A hardware report without any one of them fails even when it has 9 inputs, 3 outputs
            // and 2 partitions. LX20B also has 9 inputs but only 2 outputs, so a single report
            // cannot satisfy both rules. This is also the only model here with the Ethernet, DNS,
            // PSTN, SIA DC-09, Grade3 and Locks flags.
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
                    TemporarilyBlockAccessAfterFailures = true,
                    Grade3 = true,
                    Locks = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.LX && hw.HasPlatformCBasedModule && hw.HasDTMF && hw.HasRingerModule && hw.HasRS232
                    && hw.Modem == DeviceModem.QUECTEL_MODEM && hw.Inputs == 9 && hw.Outputs == 3 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                CanImportFrom = new[] { DeviceType.EPX400 },
                LogoImageName = "ClassicT",
                BlankFileName = "blank_epx400xc",
                EventsFileName = "Events_LX"
            };
        }
    }
}
