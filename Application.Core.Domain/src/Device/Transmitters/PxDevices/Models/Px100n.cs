/*
 * Recognises PX100N hardware only, as an unsupported model with empty counts and features. Its
 * rule needs 9 inputs, 2 outputs, 2 partitions and no DTMF, and does not check for a dialer, so
 * hardware that also meets PX100D's rule matches both.
 */
namespace Application.Core.Domain.Device.Transmitters.PxDevices.Models
{
    public class Px100n : PxDevice
    {
        public override DeviceType Type => DeviceType.PX100N;
        public Px100n()
        {
            Supported = false;
            Counts = new DeviceCounts();

            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties(),
                Hardware = new DeviceHardware
                {
                    Matches = hw => hw.Family == DeviceFamily.PX && hw.Inputs == 9
                    && hw.Outputs == 2 && hw.Partitions == 2 && hw.HasDTMF == false,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "None",
                BlankFileName = "None"
            };
        }
    }
}
