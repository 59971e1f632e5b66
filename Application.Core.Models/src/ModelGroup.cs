using Application.Core.Domain;
using System;
using System.Collections.Generic;

namespace Application.Core.Models
{
    /// <summary>
    /// A titled group that also lists the group ids it uses.
    /// </summary>
    public class ModelGroup : IListGroupItem
    {
        public long GroupId { get; set; }
        public string GroupTitle { get; set; }
        public List<long> UsedGroupIds { get; set; }

        /// <summary>
        /// UsedGroupIds is built while GroupId is still 0, so it starts as [0]. Setting GroupId
        /// later does not change the list.
        /// </summary>
        public ModelGroup()
        {
            UsedGroupIds = new List<long>() { GroupId };
        }

        /// <summary>
        /// The ids are copied into a new list, so later changes to the source do not reach this
        /// object. A null sequence throws.
        /// </summary>
        public ModelGroup(long groupId, string groupTitle, IEnumerable<long> usedGroups)
        {
            GroupId = groupId;
            GroupTitle = groupTitle;
            UsedGroupIds = new List<long>(usedGroups);
        }

        /// <summary>
        /// Two ModelGroups are equal when their GroupIds match, whatever their titles or used ids.
        /// Any other type falls back to reference equality.
        /// </summary>
        public override bool Equals(object obj)
        {
            ModelGroup other = obj as ModelGroup;
            if (other != null)
            {
                return other.GroupId == GroupId;
            }

            return base.Equals(obj);
        }


        public override int GetHashCode()
        {
            return GroupId.GetHashCode();
        }

    }
}
