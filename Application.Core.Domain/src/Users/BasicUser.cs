/*
 * A user in the fixed-size record of the older user commands, which move the whole user table
 * at once. Record layout (RecordSize bytes):
 *   byte  Id (0xFF marks an empty slot)
 *   byte  Category
 *   byte  flags: bit 0 wireless-only user
 *   byte[CodeLength]  access code, ASCII, zero padded
 *   byte[NameLength]  name, Latin-1, zero padded; left zero unless SupportsName
 *   ushort arm mask, ushort disarm mask: bit n is partition n (little endian)
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Application.Core.Domain.Partitions;

namespace Application.Core.Domain.Users
{
    public class BasicUser : User, ISerializable
    {
        public const int CodeLength = 8;
        public const int NameLength = 16;
        public const int RecordSize = 3 + CodeLength + NameLength + 4;
        private const byte WirelessOnlyFlag = 0x01;
        private const int MaxPartitions = 16;

        /// <summary>
        /// A user that only operates wireless devices (remote controllers, tags) and has no
        /// keypad access.
        /// </summary>
        public bool IsWirelessOnly { get; set; }

        /// <summary>
        /// Whether the name is written into the record; devices without user names get zeros.
        /// </summary>
        public bool SupportsName { get; set; }

        public BasicUser(bool isWirelessOnly)
        {
            IsWirelessOnly = isWirelessOnly;
        }

        public void Deserialize(BinaryReader reader)
        {
            var record = reader.ReadBytes(RecordSize);
            if (record.Length < RecordSize)
            {
                throw new EndOfStreamException();
            }

            Id = record[0];
            Category = (UserCategoryType)record[1];
            IsWirelessOnly = (record[2] & WirelessOnlyFlag) != 0;
            Code = ReadText(record, 3, CodeLength, Encoding.ASCII);
            Name = ReadText(record, 3 + CodeLength, NameLength, Encoding.Latin1);

            var masksOffset = 3 + CodeLength + NameLength;
            var armMask = (ushort)(record[masksOffset] | (record[masksOffset + 1] << 8));
            var disarmMask = (ushort)(record[masksOffset + 2] | (record[masksOffset + 3] << 8));

            Partitions = new Dictionary<int, byte>();
            for (var i = 0; i < MaxPartitions; i++)
            {
                byte access = 0;
                if ((armMask & (1 << i)) != 0)
                {
                    access |= PartitionsAccess.Arm;
                }
                if ((disarmMask & (1 << i)) != 0)
                {
                    access |= PartitionsAccess.Disarm;
                }
                if (access != 0)
                {
                    Partitions.Add(i, access);
                }
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            var record = new byte[RecordSize];
            record[0] = Id;
            record[1] = (byte)Category;
            record[2] = IsWirelessOnly ? WirelessOnlyFlag : (byte)0;
            WriteText(record, 3, CodeLength, Code, Encoding.ASCII);
            if (SupportsName)
            {
                WriteText(record, 3 + CodeLength, NameLength, Name, Encoding.Latin1);
            }

            ushort armMask = 0;
            ushort disarmMask = 0;
            foreach (var partition in (Partitions ?? new Dictionary<int, byte>()).Where(p => p.Key >= 0 && p.Key < MaxPartitions))
            {
                if ((partition.Value & PartitionsAccess.Arm) != 0)
                {
                    armMask |= (ushort)(1 << partition.Key);
                }
                if ((partition.Value & PartitionsAccess.Disarm) != 0)
                {
                    disarmMask |= (ushort)(1 << partition.Key);
                }
            }

            var masksOffset = 3 + CodeLength + NameLength;
            record[masksOffset] = (byte)armMask;
            record[masksOffset + 1] = (byte)(armMask >> 8);
            record[masksOffset + 2] = (byte)disarmMask;
            record[masksOffset + 3] = (byte)(disarmMask >> 8);

            writer.Write(record);
        }

        private static string ReadText(byte[] record, int offset, int length, Encoding encoding)
        {
            var end = offset;
            while (end < offset + length && record[end] != 0)
            {
                end++;
            }
            return encoding.GetString(record, offset, end - offset);
        }

        private static void WriteText(byte[] record, int offset, int length, string text, Encoding encoding)
        {
            if (string.IsNullOrEmpty(text))
            {
                return;
            }
            var bytes = encoding.GetBytes(text);
            System.Array.Copy(bytes, 0, record, offset, System.Math.Min(bytes.Length, length));
        }
    }
}
