using System;
using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Domain.Outputs
{
    /// <summary>
    /// JsonSubtypes picks the concrete type by the marker property each output class writes under
    /// its own name.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(TransmitterWiredOutput), nameof(TransmitterWiredOutput))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(CpxWiredOutput), nameof(CpxWiredOutput))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(WirelessOutput), nameof(WirelessOutput))]
    public interface IOutput : ICloneable
    {
        ushort Id { get; set; }
        IDictionary<short, bool> Partitions { get; set; }
    }
}
