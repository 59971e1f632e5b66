using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Partitions;
using Application.Core.Domain.Users;
using Application.Core.Utils;

namespace Application.Core.Factories
{
    /// <summary>
    /// Builds control-panel users. Id 0 is the administrator; id 0xFF marks "no user" (a free
    /// slot, or a wireless device assigned to nobody).
    /// </summary>
    public static class UserFactory
    {
        public const byte AdminUserId = 0;

        public const byte UnassignedUserId = 0xFF;

        private const string DefaultCodeDigits = "1234567890";

        /// <summary>
        /// The administrator, with arm and disarm rights in every partition and the default code
        /// (1234..., cut or lengthened to the code length).
        /// </summary>
        public static User GetAdministrator(int partitionsCount, int codeLength)
        {
            var code = new StringBuilder();
            while (code.Length < codeLength)
            {
                code.Append(DefaultCodeDigits[code.Length % DefaultCodeDigits.Length]);
            }

            return new User
            {
                Id = AdminUserId,
                Name = string.Empty,
                Category = UserCategoryType.Administrator,
                Code = code.ToString(),
                Partitions = PartitionsAccess.GetAdminPartitionsAccess(partitionsCount)
            };
        }

        /// <summary>
        /// A new user with a random code of codeLength digits that none of the existing users has.
        /// It has no partition rights yet.
        /// </summary>
        public static User GetUser(byte id, IEnumerable<string> existingCodes, int codeLength)
        {
            var usedCodes = new HashSet<string>(existingCodes.Where(c => !string.IsNullOrEmpty(c)));
            string code;
            do
            {
                var digits = new char[codeLength];
                for (var i = 0; i < codeLength; i++)
                {
                    digits[i] = (char)('0' + Random.Shared.Next(10));
                }

                code = new string(digits);
            }
            while (usedCodes.Contains(code));

            return new User
            {
                Id = id,
                Name = string.Empty,
                Category = UserCategoryType.User,
                Code = code
            };
        }

        public static User GetUser(IUser user)
        {
            return new User
            {
                Id = user.Id,
                Name = user.Name.StringClone(),
                Category = user.Category,
                Code = user.Code.StringClone(),
                Partitions = new Dictionary<int, byte>(user.Partitions ?? new Dictionary<int, byte>())
            };
        }

        /// <summary>
        /// A copy of the user for the device: rights in partitions the device does not have are
        /// left out.
        /// </summary>
        public static User GetUser(ICpxDevice device, IUser user)
        {
            var copy = GetUser(user);
            copy.Partitions = copy.Partitions
                .Where(p => p.Key >= 0 && p.Key < device.Counts.Partitions)
                .ToDictionary(p => p.Key, p => p.Value);
            return copy;
        }

        public static IUser GetUnassignedUser()
        {
            return new User
            {
                Id = UnassignedUserId,
                Name = string.Empty,
                Code = string.Empty
            };
        }

        /// <summary>
        /// A free user slot of the device: no code and no rights in any of its partitions.
        /// </summary>
        public static IUser GetUnassignedUser(ICpxDevice device)
        {
            var user = (User)GetUnassignedUser();
            for (var i = 0; i < device.Counts.Partitions; i++)
            {
                user.Partitions.Add(i, 0);
            }

            return user;
        }

        /// <summary>
        /// The user as the old SNAP user commands write it. A user that was read with those
        /// commands keeps its wireless-only flag.
        /// </summary>
        public static BasicUser GetBasicUser(IUser user)
        {
            return new BasicUser((user as BasicUser)?.IsWirelessOnly ?? false)
            {
                Id = user.Id,
                Name = user.Name.StringClone(),
                Category = user.Category,
                Code = user.Code.StringClone(),
                Partitions = new Dictionary<int, byte>(user.Partitions ?? new Dictionary<int, byte>()),
                SupportsName = true
            };
        }
    }
}
