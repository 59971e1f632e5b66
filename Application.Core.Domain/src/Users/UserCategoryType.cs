/*
 * Lists the kinds of panel user, each tagged with a Description that repeats its member name.
 */
using System.ComponentModel;

namespace Application.Core.Domain.Users
{
    /// <summary>
    /// Kinds of panel users, stored as a byte.
    /// </summary>
    public enum UserCategoryType
    {
        /// <summary>
        /// Values are explicit, so reordering the members keeps each kind's number.
        /// </summary>
        [Description("User")]
        User = 0,
        [Description("Admin")]
        Admin = 1,
        [Description("UnlockApart")]
        UnlockApart = 2,
        [Description("Administrator")]
        Administrator = 3,
        [Description("BasicOrGuard")]
        BasicOrGuard = 4,
        [Description("MasterArmKeyOnly")]
        MasterArmKeyOnly = 5,
    }
}
