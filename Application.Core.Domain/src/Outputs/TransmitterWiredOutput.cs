/*
 * A wired output of a transmitter. It writes a TransmitterWiredOutput marker so IOutput reads it
 * back from JSON as this class.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Application.Core.Domain.Outputs
{
    public class TransmitterWiredOutput : ITransmitterWiredOutput
    {
        public ushort Id { get; set; }
        /// <summary>
        /// Defaults to empty. Like the lists below, it can still be set to null, and Clone keeps a
        /// null as null.
        /// </summary>
        public IDictionary<short, bool> Partitions { get; set; } = new Dictionary<short, bool>();
        public uint ReactionTime { get; set; }
        public bool ActivateWhenMobileDataWatchdog { get; set; }
        public bool ActivateWhenMobileNetworkWatchdog { get; set; }
        public bool ActivateWhenWifiDataWatchdog { get; set; }
        public bool ActivateWhenEthernetWatchdog { get; set; }
        public bool ActivateWhenNoConnectionToServer { get; set; }
        public bool ActivateWhenNoGsmSignal { get; set; }
        public bool ActivateWhenNoWifiSignal { get; set; }
        public IList<string> ActivatePhoneNumbers { get; set; } = new List<string>();
        /// <summary>
        /// Holds one entry per wired input. Each value decides in which masks that input's bit is
        /// set.
        /// </summary>
        public IList<ActiveOutputByInputStates> ActiveOutputByInputStates { get; set; } = new List<ActiveOutputByInputStates>();

        /// <summary>
        /// Private and always true. The attribute alone makes it serialized, under the key that
        /// JsonSubtypes on IOutput uses to pick this class.
        /// </summary>
        [JsonProperty(nameof(TransmitterWiredOutput))]
        private bool IsTransmitterWiredOutput => true;

        public object Clone()
        {
            // The shallow copy shares the dictionary and both lists, so each one is rebuilt. The
            // strings and enum values inside cannot be changed in place, so editing the clone
            // never alters the original.
            var clone = (TransmitterWiredOutput)MemberwiseClone();
            clone.Partitions = Partitions == null ? null : new Dictionary<short, bool>(Partitions);
            clone.ActivatePhoneNumbers = ActivatePhoneNumbers == null ? null : new List<string>(ActivatePhoneNumbers);
            clone.ActiveOutputByInputStates = ActiveOutputByInputStates == null ? null : new List<ActiveOutputByInputStates>(ActiveOutputByInputStates);
            return clone;
        }
    }
}
