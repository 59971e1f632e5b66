using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Utils;
using Newtonsoft.Json;

namespace Application.Core.Domain.WirelessDevices.RemoteControllers.Models
{
    /// <summary>
    /// RC-30 four-button remote controller. ExtraButtonsFunctions holds the function of the extra
    /// (button-combination) press, which the panel stores after the four buttons.
    /// </summary>
    public class Rc30RemoteController : RemoteController
    {
        public override string Name => "Remote controller";
        public override string NameShortcut => "RC-30";
        public override RadioType RadioType => RadioType.F433;
        public override DeviceType[] AvailableDevices => new[] { DeviceType.CPX200NB, DeviceType.CPX230NWB, DeviceType.CPX300W };

        [JsonIgnore]
        public override IList<string> ButtonsImageNames => new List<string> { "Rc30Button1", "Rc30Button2", "Rc30Button3", "Rc30Button4" };

        public UniversalValue[] ExtraButtonsFunctions { get; set; } = new UniversalValue[0];
    }
}
