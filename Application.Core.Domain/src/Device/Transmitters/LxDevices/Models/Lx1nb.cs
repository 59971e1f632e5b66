/*
 * Recognises LX1NB hardware only, as an unsupported model with empty counts and features. Its rule
 * needs an LX board with 4 inputs, 2 outputs, 2 partitions, a platform-C module and no DTMF; the 2
 * outputs keep it apart from WX2NB's single-output rule.
 */
namespace Application.Core.Domain.Device.Transmitters.LxDevices.Models
{
    public class Lx1nb : LxDevice
    {
        public override DeviceType Type => DeviceType.LX1NB;

        public Lx1nb()
        { 
            Supported = false;
            Counts = new DeviceCounts();
            
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties(),
                Hardware = new DeviceHardware
                {
                    Matches = hw => hw.Family == DeviceFamily.LX
                        && hw.Inputs == 4 && hw.Outputs == 2 && hw.Partitions == 2
                        && hw.HasPlatformCBasedModule == true && hw.HasDTMF == false,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "None",
                BlankFileName = "None"
            };
        }
    }
}
