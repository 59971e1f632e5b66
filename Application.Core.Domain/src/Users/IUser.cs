using System.Collections.Generic;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Domain.Users
{
    /// <summary>
    /// A panel user. Partitions maps a partition id to PartitionsAccess flags. Read from JSON as
    /// User.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes))]
    [JsonSubtypes.FallBackSubType(typeof(User))]
    public interface IUser
    {
        byte Id { get; set; }
        string Name { get; set; }
        UserCategoryType Category { get; set; }
        string Code { get; set; }
        bool IsActive { get; }
        IDictionary<int, byte> Partitions { get; set; }
    }
}
