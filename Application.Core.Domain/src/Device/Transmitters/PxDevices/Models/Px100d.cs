/*
 * Recognises PX100D hardware only: the model is marked unsupported and keeps empty counts and
 * features, and no events file is named. Its rule accepts 9 inputs with 2 or 3 outputs, a dialer
 * and no DTMF, and ignores partitions.
 */
namespace Application.Core.Domain.Device.Transmitters.PxDevices.Models
{
    public class Px100d : PxDevice
    {
        public override DeviceType Type => DeviceType.PX100D;
        public Px100d()
        { 
            Supported = false;
            Counts = new DeviceCounts();
            
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties(),
                Hardware = new DeviceHardware
                {
                    Matches = hw => hw.Family == DeviceFamily.PX && hw.Inputs == 9
                    && (hw.Outputs == 2 || hw.Outputs == 3) && hw.HasDTMF == false && hw.HasDialer == true,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "None",
                BlankFileName = "None"
            };
        }
    }
}
