/*
 * A transmitter partition. ArmingInputNumber selects the input that arms it: the input Id on
 * models with a tamper input (negative for none), otherwise the one-based input number (0 for
 * none).
 */
using System;
using Newtonsoft.Json;

namespace Application.Core.Domain.Partitions
{
    public class TransmitterPartition : ITransmitterPartition, ICloneable
    {
        public short Id { get; set; }
        public string Name { get; set; }
        public short TimeForExit { get; set; }
        public short TimeForEntry { get; set; }
        public int ArmingInputNumber { get; set; }

        /// <summary>
        /// Transmitters have no default partition; nothing sets this to true.
        /// </summary>
        [JsonIgnore]
        public bool IsDefault { get; set; }

        [JsonIgnore]
        public string DisplayName => string.IsNullOrEmpty(Name?.Trim()) ? CpxPartition.GetDefaultName(Id) : Name;

        [JsonIgnore]
        public string DisplayNameFull => DisplayName;

        public object Clone() => MemberwiseClone();
    }
}
