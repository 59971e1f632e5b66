/*
 * The LX3NB transmitter: cellular with phone line and 4 named lines that each work as an input or
 * an output. The constructor fills in the counts, feature flags and hardware rule that the shared
 * device code reads.
 */
namespace Application.Core.Domain.Device.Transmitters.EpxDevices.Models
{
    public class Lx3NB : EpxDevice
    {
        public override DeviceType Type => DeviceType.LX3NB;

        public Lx3NB()
        {
            Supported = true;
            // Four inputs, 4 outputs and 2 partitions agree with Matches. The outputs count of 4
            // is the only value that separates this model's rule from LX2NB's.
            Counts = new DeviceCounts
            {
                Zones = 4,
                WiredInputs = 4,
                WiredOutputs = 4,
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
            // The flags are those of LX2NB plus BidirectionalIO and NamedLines.
            // SmsMessageAutoNumber is set only on this model among these five. CanImportFrom names
            // LX2NB, a model with the same DC-only power flags, the same input count and 2 outputs
            // instead of 4.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    ExternalPhoneLine = true,
                    UserCode = true,
                    BidirectionalIO = true,
                    NamedLines = true,
                    SmsMessageAutoNumber = true,
                    SleepWhenLowDcVoltage = true,
                    DC = true,
                    NewWiredOutputPhoneNumbers = true,
                    AdvancedInstaller = true,
                    SmsModeAfterFailedConnectionAttempts = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.LX && hw.HasPlatformCBasedModule && hw.HasDTMF
                    && hw.Inputs == 4 && hw.Outputs == 4 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                CanImportFrom = new[] { DeviceType.LX2NB },
                LogoImageName = "BasicT",
                BlankFileName = "blank_lx3nb",
                EventsFileName = "Events_LX"
            };
        }
    }
}
