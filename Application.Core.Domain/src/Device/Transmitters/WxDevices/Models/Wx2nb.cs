/*
 * Fills in the WX2NB model's counts, feature flags and hardware rule for the shared device code to
 * read.
 */
using Application.Core.Domain.Monitoring;

namespace Application.Core.Domain.Device.Transmitters.WxDevices.Models
{
    public class Wx2nb : WxDevice
    {
        public override DeviceType Type => DeviceType.WX2NB;
        public Wx2nb()
        {
            // Neither TamperInput nor BidirectionalIO is set, so the default IN and OUT labels
            // apply unchanged.
            Supported = true;
            Counts = new DeviceCounts
            {
                Zones = 4,
                WiredInputs = 4,
                WiredOutputs = 1,
                Partitions = 2,
                ExternalInputs = 2
            };

            // Matches needs an LX-family board with 4 inputs, 1 output, 2 partitions and the
            // ESPRESSIF modem; the model shares the Events_LX definitions with LX400XC, and the
            // XML Device lists tell the two apart.
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties
                {
                    UserCode = true,
                    SleepWhenLowDcVoltage = true,
                    Wifi = true,
                    NoGsm = true,
                    AC = true,
                    DC = true,
                    AdvancedInstaller = true
                },
                Hardware = new DeviceHardware
                {
                    MemorySize = 7680,
                    Matches = hw => hw.Family == DeviceFamily.LX
                    && hw.Inputs == 4 && hw.Outputs == 1 && hw.Partitions == 2
                    && hw.Modem == DeviceModem.ESPRESSIF_MODEM,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "BasicT",
                BlankFileName = "blank_wx2nb",
                EventsFileName = "Events_LX"
            };
        }
    }
}
