using System.Collections.Generic;
using Newtonsoft.Json;

namespace Application.Core.Domain.WirelessDevices.RemoteControllers
{
    /// <summary>
    /// Wireless remote controller; models list one image name per button, in button order.
    /// </summary>
    public abstract class RemoteController : WirelessDevice
    {
        [JsonIgnore]
        public abstract IList<string> ButtonsImageNames { get; }

        public override WirelessDeviceType Type => WirelessDeviceType.RFControlModule;
        public override string IconResourceName => "RemoteController";
    }
}
