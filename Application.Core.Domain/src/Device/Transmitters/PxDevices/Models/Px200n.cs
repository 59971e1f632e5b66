/*
 * Recognises PX200N hardware only, as an unsupported model with empty counts and features. Its
 * rule differs from PX200NB's only in requiring no platform-C module, so that one flag decides
 * between the two for 9-input, 2-output DTMF hardware.
 */
namespace Application.Core.Domain.Device.Transmitters.PxDevices.Models
{
    public class Px200n : PxDevice
    {
        public override DeviceType Type => DeviceType.PX200N;
        public Px200n()
        { 
            Supported = false;
            Counts = new DeviceCounts();
            
            Properties = new DeviceProperties
            {
                Support = new DeviceSupportedProperties(),
                Hardware = new DeviceHardware
                {
                    Matches = hw=> hw.Family == DeviceFamily.PX && hw.Inputs == 9
                    && hw.Outputs == 2 && hw.HasDTMF == true && hw.HasPlatformCBasedModule == false,
                    BuiltInModules = new DeviceModule[0]
                },
                LogoImageName = "None",
                BlankFileName = "None"
            };
        }
    }
}
