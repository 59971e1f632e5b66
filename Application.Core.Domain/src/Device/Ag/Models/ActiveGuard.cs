using Application.Core.Domain.Inputs;
using Application.Core.Domain.Monitoring;
using System;

namespace Application.Core.Domain.Device.Ag.Models
{
    /// <summary>
    /// Model entry that is recognised but flagged unsupported, with no built-in modules.
    /// </summary>
    public class ActiveGuard : AgDevice
    {
        public override DeviceType Type => DeviceType.ActiveGuard;

        public ActiveGuard()
        {
            Supported = false;
            Counts = new DeviceCounts();
            Properties = new DeviceProperties()
            {
                Support = new DeviceSupportedProperties(),
                Hardware = new DeviceHardware()
                {
                    Matches = (DeviceHardware hw) => hw.Family == 2 && hw.Inputs != Inputs.None3 && hw.Inputs != Inputs.One1,
                    BuiltInModules = new DeviceModule[] {}
                },
                LogoImageName = "None",
                BlankFileName = "None"
            };
        }
    } // end ActiveGuard
} // namespace
