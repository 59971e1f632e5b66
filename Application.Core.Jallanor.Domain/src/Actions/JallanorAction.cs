using System;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Jallanor.Domain.Actions
{
    /// <summary>
    /// Base for all actions. JsonSubtypes picks the concrete type by Type, so a rule's actions
    /// read back from JSON as the types they were written from.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), nameof(Type))]
    [JsonSubtypes.KnownSubType(typeof(ZWaveActionSwitch), JallanorActionType.ZWaveSwitch)]
    [JsonSubtypes.KnownSubType(typeof(ZWaveActionMultiswitch), JallanorActionType.ZWaveMultiswitch)]
    [JsonSubtypes.KnownSubType(typeof(ZWaveActionThermostat), JallanorActionType.ZWaveThermostat)]
    public abstract class JallanorAction : ICloneable
    {
        public abstract JallanorActionType Type { get; }

        /// <summary>
        /// Short text of what the action sets, e.g. "On 80%" for a dimmer.
        /// </summary>
        public abstract string GetActionText();

        public abstract object Clone();
    }
}
