/*
 * The LX2NB transmitter: cellular with phone line, 4 inputs and 2 outputs. The constructor fills
 * in the counts, feature flags and hardware rule that the shared device code reads.
 */
namespace Application.Core.Domain.Device.Transmitters.EpxDevices.Models
{
    public class Lx2nb : EpxDevice
    {
        public override DeviceType Type => DeviceType.LX2NB;

        public Lx2nb()
        {
            Supported = true;
            // Four inputs, 2 outputs and 2 partitions agree with Matches. If a count is changed
            // here without changing the rule, a device could match this model with a different
            // line count.
            Counts = new DeviceCounts
            {
                Zones = 4,
                WiredInputs = 4,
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
            // This model runs on DC only. DC and SleepWhenLowDcVoltage take the place of the AC,
            // Battery and SleepWhenBatteryVoltageLessThan flags that LX20B and LX30B set, and
            // there is no DualSim. Its Matches rule differs from LX3NB's only in requiring 2
            // outputs instead of 4. That single count decides between the two, and LX3NB lists
            // LX2NB in CanImportFrom.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    ExternalPhoneLine = true,
                    UserCode = true,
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
                    && hw.Inputs == 4 && hw.Outputs == 2 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "BasicT",
                BlankFileName = "blank_lx2nb",
                EventsFileName = "Events_LX"
            };
        }
    }
}
