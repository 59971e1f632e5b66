using System;
using System.Collections.Generic;
using Application.Core.Jallanor.Domain.Actions;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Jallanor.Domain.Scenes
{
    /// <summary>
    /// A named list of actions run on demand. A scene read from JSON is created as a
    /// JallanorScene.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes))]
    [JsonSubtypes.FallBackSubType(typeof(JallanorScene))]
    public interface IJallanorScene : ICloneable
    {
        string Name { get; set; }
        IEnumerable<JallanorAction> Actions { get; set; }
    }
}
