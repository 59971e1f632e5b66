using Newtonsoft.Json;

namespace Application.Core.Domain.SmartDevices
{
    /// <summary>
    /// Smart thermostat; temperatures are in degrees Celsius and TemperatureMin/TemperatureMax bound the set point.
    /// </summary>
    public class SmartDeviceThermostat : SmartDevice
    {
        public int TemperatureMin { get; set; }
        public int TemperatureMax { get; set; }
        public double TemperatureSet { get; set; }
        public double TemperatureCurrent { get; set; }
        public int PowerLevel { get; set; }

        public SmartDeviceThermostat()
        {
            Class = SmartDeviceClass.Thermostat;
        }

        [JsonIgnore]
        public override string IconResourceName => "SmartThermostat";
    }
}
