using Application.Core.Utils.Attributes;
using System;
using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;
using JsonSubTypesAttribute = JsonSubTypes.JsonSubtypes.KnownSubTypeWithPropertyAttribute;

namespace Application.Core.Domain.Inputs
{
    /// <summary>
    /// JsonSubtypes picks the concrete type by property, so an object with a TransmitterWiredInput
    /// property deserializes as TransmitterWiredInput.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes))]
    [JsonSubtypes.KnownSubTypeWithProperty(typeof(TransmitterWiredInput), nameof(TransmitterWiredInput))]
    public interface IInput : ICloneable
    {
        short Id { get; set; }
        string Name { get; set; }
        InputMode Mode { get; set; }
        IDictionary<short, bool> Partitions { get; set; }
    }
} // namespace
