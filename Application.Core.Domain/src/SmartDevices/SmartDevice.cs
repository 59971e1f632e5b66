/*
 * A smart-home device paired with a panel. JSON keeps the concrete kind through the Class
 * property. AdvancedParameters holds the advanced parameter values in the order the smart device
 * service lists the parameters of this kind.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Domain.SmartDevices
{
    [JsonConverter(typeof(JsonSubtypes), nameof(Class))]
    [JsonSubtypes.KnownSubType(typeof(SmartDeviceDoorWindow), SmartDeviceClass.DoorWindow)]
    [JsonSubtypes.KnownSubType(typeof(SmartDeviceThermostat), SmartDeviceClass.Thermostat)]
    [JsonSubtypes.KnownSubType(typeof(SmartDeviceWallplug), SmartDeviceClass.Wallplug)]
    [JsonSubtypes.KnownSubType(typeof(SmartDeviceDimmer), SmartDeviceClass.Dimmer)]
    [JsonSubtypes.KnownSubType(typeof(SmartDevicePIR), SmartDeviceClass.Pir)]
    public class SmartDevice : ISmartDevice, ICloneable
    {
        public int SerialNumber { get; set; }
        public int ProductId { get; set; }
        public int TypeId { get; set; }
        public int Manufacturer { get; set; }
        public int Node { get; set; }
        public int Rule { get; set; }
        public string Name { get; set; }
        public SmartDeviceClass Class { get; set; }
        public List<uint> AdvancedParameters { get; set; } = new List<uint>();

        /// <summary>
        /// Icon of the device kind, e.g. "SmartDimmer" for a dimmer and "SmartUnknown" for a kind
        /// without its own icon.
        /// </summary>
        [JsonIgnore]
        public virtual string IconResourceName => "SmartUnknown";

        /// <summary>
        /// Manufacturer and type in hex, node in decimal, e.g. "010F-0002-00007".
        /// </summary>
        [JsonIgnore]
        public string DisplayName => $"{Manufacturer:X4}-{TypeId:X4}-{Node:D5}";

        public virtual object Clone()
        {
            var clone = (SmartDevice)MemberwiseClone();
            clone.AdvancedParameters = AdvancedParameters == null ? null : new List<uint>(AdvancedParameters);
            return clone;
        }

        /// <summary>
        /// The same paired device with the same name, rule and advanced parameters; the states it
        /// reports are not compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is SmartDevice device
                && device.GetType() == GetType()
                && (device.SerialNumber, device.ProductId, device.TypeId, device.Manufacturer, device.Node, device.Rule, device.Name ?? string.Empty)
                    == (SerialNumber, ProductId, TypeId, Manufacturer, Node, Rule, Name ?? string.Empty)
                && (device.AdvancedParameters ?? new List<uint>()).SequenceEqual(AdvancedParameters ?? new List<uint>());
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(GetType(), Node);
        }
    }
}
