/*
 * Kinds of smart device held in SmartDevice.Class; its JSON attributes map DoorWindow through Pir
 * (1 to 5) to their own subclasses, while Unknown, WaterLeakageSensor and SmartfobOutput have no
 * subclass there.
 */
using System.ComponentModel;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Kinds of smart-home (Z-Wave) devices a panel can pair.
    /// </summary>
    public enum SmartDeviceClass
    {
        [Description("Unknown")]
        Unknown = 0,
        [Description("DoorWindow")]
        DoorWindow = 1,
        [Description("Thermostat")]
        Thermostat = 2,
        [Description("Wallplug")]
        Wallplug = 3,
        [Description("Dimmer")]
        Dimmer = 4,
        [Description("Pir")]
        Pir = 5,
        /// <summary>
        /// Each Description repeats its member name, so attribute text equals ToString.
        /// </summary>
        [Description("WaterLeakageSensor")]
        WaterLeakageSensor = 6,
        [Description("SmartfobOutput")]
        SmartfobOutput = 7,
    }
}
