/*
 * Common state of every device model. Models fix their Type and fill Counts and Properties in
 * their constructors; the collections start empty so a blank device serializes to JSON and a
 * blank configuration deserializes back into the same shape.
 */
using System.Collections.Generic;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Outputs;

namespace Application.Core.Domain.Device
{
    public abstract class Device : IDevice
    {
        public DeviceCounts Counts { get; set; }
        public bool Supported { get; set; }
        public AuthorizationType AuthorizationType { get; set; }
        public abstract DeviceType Type { get; }
        public uint? SerialNumber { get; set; }
        public uint? Hardware { get; set; }
        public uint? Firmware { get; set; }
        public Config Config { get; set; }
        public ICollection<IChannel> ChannelTypes { get; set; }
        public DeviceProperties Properties { get; set; }
        public DeviceModules Modules { get; set; }
        public ICollection<IInput> WiredInputs { get; set; }
        public ICollection<IOutput> WiredOutputs { get; set; }

        protected Device()
        {
            Counts = new DeviceCounts();
            Properties = new DeviceProperties();
            ChannelTypes = new List<IChannel>();
            Modules = new DeviceModules();
            WiredInputs = new List<IInput>();
            WiredOutputs = new List<IOutput>();
        }
    }
}
