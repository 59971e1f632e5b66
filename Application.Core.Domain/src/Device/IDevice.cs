using Application.Core.Domain.Connection;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Outputs;
using System.Collections.Generic;

namespace Application.Core.Domain.Device
{
    /// <summary>
    /// Shared surface of every device model. SerialNumber, Hardware and Firmware are nullable, so
    /// callers must handle a missing value.
    /// </summary>
    public interface IDevice
    {
        DeviceCounts Counts { get; }
        bool Supported { get; set; }
        AuthorizationType AuthorizationType { get; set; }
        /// <summary>
        /// Read-only and fixed by each model, e.g. ActiveGuard returns DeviceType.ActiveGuard.
        /// </summary>
        DeviceType Type { get; }
        uint? SerialNumber { get; set; }
        uint? Hardware { get; set; }
        uint? Firmware { get; set; }
        Config Config { get; set; }
        ICollection<IChannel> ChannelTypes { get; set; }
        DeviceProperties Properties { get; set; }
        DeviceModules Modules { get; set; }
        ICollection<IInput> WiredInputs { get; set; }
        ICollection<IOutput> WiredOutputs { get; set; }
    }
} // namespace Application.Core.Domain.Device
