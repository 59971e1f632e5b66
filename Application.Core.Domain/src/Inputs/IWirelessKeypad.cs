using Application.Core.Domain.Inputs;
using Application.Core.Domain.WirelessDevices;
using System;

namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// Keypad whose multi-partition support is read-only and fixed per implementation.
    /// </summary>
    public interface IWirelessKeypad : ICloneable
    {
        bool SupportMultiPartitions { get; }
        WirelessDevice WirelessDevice { get; set; }
    }
}
