using System;
using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Events;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Jallanor.Domain.Rules
{
    /// <summary>
    /// A named rule: the events it reacts on and the actions it runs. A rule read from JSON is
    /// created as a JallanorRule.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes))]
    [JsonSubtypes.FallBackSubType(typeof(JallanorRule))]
    public interface IJallanorRule : ICloneable
    {
        string Name { get; set; }
        IEnumerable<JallanorAction> Actions { get; set; }
        IEnumerable<JallanorEvent> Events { get; set; }
    }
}
