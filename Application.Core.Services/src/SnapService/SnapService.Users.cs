/*
 * Moves users between the program and the device's User and UserTable areas: single users as
 * serialized BasicUser records indexed by user id, the whole table as raw bytes. A refused read or
 * write of one user, or a refused table write, becomes ConnectionException.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.Users;
using Application.Core.Exceptions;
using Application.Core.Factories;

namespace Application.Core.Services
{
    /// <summary>
    /// Users: one record per user (BasicUser layout, with the name) for the newer user commands,
    /// the whole user table for the older ones.
    /// </summary>
    public partial class SnapService
    {
        public IEnumerable<byte> GetUserIds()
        {
            // MI lists the indexes the User area holds; each is narrowed to byte, the id type
            // GetUser takes.
            return Exchange(new SnapPacket_MI { Area = SnapMemoryArea.User }).Indexes.Select(id => (byte)id).ToList();
        }

        public User GetUser(string code, byte id)
        {
            var data = ReadMemory(SnapMemoryArea.User, id, code);
            if (data == null)
            {
                throw new ConnectionException();
            }

            // SupportsName is set before Deserialize so the record is read with the name, the
            // layout AddUser writes.
            var user = new BasicUser(isWirelessOnly: false) { SupportsName = true };
            using (var reader = new BinaryReader(new MemoryStream(data)))
            {
                user.Deserialize(reader);
            }

            return user;
        }

        public void AddUser(string code, User user)
        {
            var basicUser = UserFactory.GetBasicUser(user);
            // Set before Serialize so the written record carries the name GetUser reads back.
            basicUser.SupportsName = true;

            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriter(stream))
                {
                    // The writer is disposed first; MemoryStream.ToArray still works on a closed
                    // stream.
                    basicUser.Serialize(writer);
                }

                if (!WriteMemory(SnapMemoryArea.User, user.Id, code, stream.ToArray()))
                {
                    throw new ConnectionException();
                }
            }
        }

        public void RemoveAllUsers(string code)
        {
            ClearMemory(SnapMemoryArea.User, SnapMemoryPacketBase.AllIndexes, code);
        }

        public IEnumerable<byte> GetUsersData()
        {
            // A missing table comes back as an empty sequence, never null.
            return ReadMemory(SnapMemoryArea.UserTable, 0, null) ?? new byte[0];
        }

        public void AddUsers(byte[] usersData)
        {
            if (!WriteMemory(SnapMemoryArea.UserTable, 0, null, usersData))
            {
                throw new ConnectionException();
            }
        }
    }
}
