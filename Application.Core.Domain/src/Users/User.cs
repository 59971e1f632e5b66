/*
 * A panel user. A user is active when it has an access code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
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

        /// <summary>
        /// The same user: id, category, name, code and the rights in every partition (a partition
        /// left out has no rights; a missing name or code is empty).
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is IUser user
                && user.Id == Id
                && user.Category == Category
                && (user.Name ?? string.Empty) == (Name ?? string.Empty)
                && (user.Code ?? string.Empty) == (Code ?? string.Empty)
                && PartitionRights(this).OrderBy(p => p.Key).SequenceEqual(PartitionRights(user).OrderBy(p => p.Key));
        }

        public override int GetHashCode()
        {
            return HashCode.Combine(Id, Category);
        }

        private static IEnumerable<KeyValuePair<int, byte>> PartitionRights(IUser user)
        {
            return (user.Partitions ?? new Dictionary<int, byte>()).Where(p => p.Value != 0);
        }
    }
}
