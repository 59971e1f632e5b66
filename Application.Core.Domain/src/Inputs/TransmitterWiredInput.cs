/*
 * A wired input of a transmitter. IInput picks this class for JSON objects that carry the
 * TransmitterWiredInput marker property, which every instance writes.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Application.Core.Domain.Inputs
{
    public class TransmitterWiredInput : ITransmitterWiredInput
    {
        public short Id { get; set; }
        public string Name { get; set; }
        public InputMode Mode { get; set; }
        public IDictionary<short, bool> Partitions { get; set; } = new Dictionary<short, bool>();
        public uint Sensitivity { get; set; }
        public bool IsInterlocking { get; set; }
        public uint InterlockingViolations { get; set; }
        public uint InterlockingDuration { get; set; }
        public InputResponseType ResponseType { get; set; }
        public bool IsLocked { get; set; }

        [JsonProperty(nameof(TransmitterWiredInput))]
        private bool IsTransmitterWiredInput => true;

        public object Clone()
        {
            var clone = (TransmitterWiredInput)MemberwiseClone();
            clone.Partitions = Partitions == null ? null : new Dictionary<short, bool>(Partitions);
            return clone;
        }
    }
}
