/*
 * A panel user. A user is active when it has an access code.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace Application.Core.Domain.Users
{
    public class User : IUser, ICloneable
    {
        public byte Id { get; set; }
        public string Name { get; set; }
        public UserCategoryType Category { get; set; }
        public string Code { get; set; }
        public IDictionary<int, byte> Partitions { get; set; } = new Dictionary<int, byte>();

        [JsonIgnore]
        public bool IsActive => !string.IsNullOrEmpty(Code);

        public virtual object Clone()
        {
            var clone = (User)MemberwiseClone();
            clone.Partitions = Partitions == null ? null : new Dictionary<int, byte>(Partitions);
            return clone;
        }
    }
}
