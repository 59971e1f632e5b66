/*
 * Recognises LX10 hardware only, as an unsupported model with empty counts and features. Its rule
 * needs an LX board with 9 inputs, 2 outputs, 2 partitions and no DTMF, and rejects the
 * TIBBO_EM203A modem while accepting any other modem value.
 */
using Application.Core.Domain.Monitoring.Base;

namespace Application.Core.Domain.Device.Transmitters.LxDevices.Models
{
    public class Lx10 : LxDevice
    {
        public override DeviceType Type => DeviceType.LX10;

        public Lx10()
        { 
            Supported = false;
            Counts = new DeviceCounts();

            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties(),
                Hardware = new DeviceHardware
                {
                    Matches = hw => hw.Family == DeviceFamily.LX
                        && hw.Inputs == 9 && hw.Outputs == 2 && hw.Partitions == 2
                        && hw.HasDTMF == false && hw.Modem != DeviceModem.TIBBO_EM203A,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "None",
                BlankFileName = "None"
            };
        }
    }
}
