/*
 * Describes the LX400XC model as fixed data: the constructor fills in its counts, supported
 * features and a hardware rule, and the shared device code reads these instead of calling
 * model-specific methods. Its Matches predicate needs every listed hardware trait at once,
 * including exactly 9 inputs, 3 outputs, 2 partitions and the CINTERION modem, so hardware that
 * differs in any one of them is not recognised as this model.
 */
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Monitoring.MonitoringEvent;

namespace Application.Core.Domain.Device
{
    public class Lx400xC : EpxDevice
    {
        /// <summary>
        /// The enum name, LX400XC, is the text that XML event definitions list in their Device and
        /// DeviceExclude attributes.
        /// </summary>
        public override DeviceType Type => DeviceType.LX400XC;

        public Lx400xC()
        {
            Supported = true;
            // WiredInputs and WiredOutputs drive the default input and output names and any event
            // counts that follow device capabilities.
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
                AuthorizedSmsPhoneNumbers = 5
            };
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    CellularNetwork = true,
                    SmsMode = true,
                    Locks = true,
                    ExternalPhoneLine = true,
                    PhoneLineNonVolatileEvents = true,
                    DNS = true,
                    DC = true,
                    UserCode = true,
                    ExtendedEthernetValues = true,
                    PSTN = true,
                    MonitorCode = true,
                    FirmwareCode = true,
                    SleepWhenLowDcVoltage = true,
                    Grade3 = true,
                    NonVolatileEvents = true,
                    TemporarilyBlockAccessAfterFailures = true,
                    ReportDcPowerFailureLongerThan = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.LX && hw.HasPlatformCBasedModule && hw.DownloadingEnabled && hw.HasRS232
                    && hw.HasDTMF && hw.HasRingerModule && hw.Modem == DeviceModem.CINTERION_MODEM && hw.Outputs == 3
                    && hw.Inputs == 9 && hw.Partitions == 2,
                    RecvBufferSize = 256,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "ClassicT",
                BlankFileName = "blank_lx400xc",
                EventsFileName = "Events_LX"
            };
        }
    }
}
