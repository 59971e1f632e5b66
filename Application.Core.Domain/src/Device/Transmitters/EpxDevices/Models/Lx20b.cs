/*
 * The LX20B transmitter: cellular with phone line, 9 inputs (the last one the tamper line) and 2
 * outputs. The constructor fills in the counts, feature flags and hardware rule that the shared
 * device code reads.
 */
namespace Application.Core.Domain.Device.Transmitters.EpxDevices.Models
{
    public class Lx20b : EpxDevice
    {
        public override DeviceType Type => DeviceType.LX20B;

        public Lx20b()
        {
            Supported = true;
            // Nine zones, 2 outputs and 2 partitions agree with Matches. The EPX400-xC rule also
            // wants 9 inputs and 2 partitions on the same family, platform C module and DTMF. The
            // outputs count (2 here, 3 there) is what keeps the two rules from both matching one
            // report.
            Counts = new DeviceCounts
            {
                Zones = 9,
                WiredInputs = 9,
                WiredOutputs = 2,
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
            // TamperInput is set in place of the BidirectionalIO and NamedLines flags of LX30B.
            // Unlike LX30B and EPX400-xC, no CanImportFrom is assigned, so this model names no
            // source type. The power flags (AC, Battery, SleepWhenBatteryVoltageLessThan) and
            // DualSim are the same as LX30B's.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    DualSim = true,
                    ExternalPhoneLine = true,
                    UserCode = true,
                    TamperInput = true,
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
                    && hw.Inputs == 9 && hw.Outputs == 2 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "PowerT",
                BlankFileName = "blank_lx20b",
                EventsFileName = "Events_LX"
            };
        }
    }
}
