/*
 * The LX30B transmitter: cellular with phone line and 8 named lines that each work as an input or
 * an output. The constructor fills in the counts, feature flags and hardware rule that the shared
 * device code reads.
 */
namespace Application.Core.Domain.Device.Transmitters.EpxDevices.Models
{
    public class LX30b : EpxDevice
    {
        public override DeviceType Type => DeviceType.LX30B;

        public LX30b()
        {
            Supported = true;
            // The counts of 8 inputs, 8 outputs and 2 partitions agree with the Matches rule
            // below. If a count is changed here, change the rule with it.
            Counts = new DeviceCounts
            {
                Zones = 8,
                WiredInputs = 8,
                WiredOutputs = 8,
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
            // Matches checks only the family, the platform C module, DTMF and the three counts,
            // with no ringer, RS232 or modem test. The pair of 8 inputs and 8 outputs is what
            // separates it from the other LX rules. CanImportFrom names LX20B, a model with a
            // different layout (9 inputs, 2 outputs). BidirectionalIO and NamedLines are set here
            // and TamperInput is not, which is the reverse of LX20B.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    DualSim = true,
                    ExternalPhoneLine = true,
                    UserCode = true,
                    BidirectionalIO = true,
                    NamedLines = true,
                    SleepWhenBatteryVoltageLessThan = true,
                    AC = true,
                    Battery = true,
                    NewWiredOutputPhoneNumbers = true,
                    AdvancedInstaller = true,
                    SmsModeAfterFailedConnectionAttempts = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.LX && hw.HasPlatformCBasedModule && hw.HasDTMF
                    && hw.Inputs == 8 && hw.Outputs == 8 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                CanImportFrom = new[] { DeviceType.LX20B },
                LogoImageName = "PowerT",
                BlankFileName = "blank_lx30b",
                EventsFileName = "Events_LX"
            };
        }
    }
}
