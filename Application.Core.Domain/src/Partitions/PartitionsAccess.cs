using System.Collections.Generic;

namespace Application.Core.Domain.Partitions
{
    /// <summary>
    /// Bit flags of a user's access to one partition, as stored in IUser.Partitions.
    /// </summary>
    public static class PartitionsAccess
    {
        public static readonly byte Arm = 0x01;
        public static readonly byte Disarm = 0x02;

        /// <summary>
        /// Full arm and disarm access to partitions 0 to partitionsCount - 1.
        /// </summary>
        public static Dictionary<int, byte> GetAdminPartitionsAccess(int partitionsCount)
        {
            var access = new Dictionary<int, byte>();
            for (var i = 0; i < partitionsCount; i++)
            {
                access.Add(i, (byte)(Arm | Disarm));
            }
            return access;
        }
    }
}
