using System.Collections.Generic;
using System.IO;
using Application.Core.Domain;

#pragma warning disable 1591

namespace Application.Core.Jallanor.Domain.MultiData
{
    /// <summary>
    /// Sector header: 12 fixed bytes followed by 4 bytes per part descriptor.
    /// </summary>
    public class MultiDataHeader : ISerializable
    {
        /// <summary>
        /// When false, Deserialize stops after the 12 fixed bytes and PartsDesc stays null.
        /// </summary>
        private readonly bool _deserializePartsDesc;

        /// <summary>
        /// First byte of a sector. Clear is 0xff, and a header starting with it is read as that one
        /// byte only.
        /// </summary>
        public enum StageMark
        {
            Collecting = 0xad,
            Valid      = 0xa9,
            Clear      = 0xff
        };

        public static ushort SizeWithoutPartsDesc
        {
            get
            {
                return 12;
            }
        }

        public StageMark Stage { get; set; }
        public byte SectorIndex { get; set; }

        public byte PartDescSize { get; set; }
        public byte Reserved { get; set; }
        public ushort PartsCount { get; set; }

        public ushort DataLength { get; set; }
        public uint DataCrc { get; set; }

        public ICollection<MultiDataPartDesc> PartsDesc { get; set; }

        /// <summary>
        /// Three parts give 12+3×4=24 bytes. A null PartsDesc counts as no parts.
        /// </summary>
        public ushort Size
        {
            get
            {
                return (ushort)(SizeWithoutPartsDesc + MultiDataPartDesc.Size * (PartsDesc?.Count ?? 0));
            }
        }

        public MultiDataHeader(bool deserializePartsDesc = true)
        {
            _deserializePartsDesc = deserializePartsDesc;
        }

        public void Deserialize(BinaryReader reader)
        {
            Stage = (StageMark)reader.ReadByte();

            // Only the stage byte is consumed for a clear sector; all other fields keep their
            // defaults.
            if (Stage == StageMark.Clear)
                return;

            SectorIndex = reader.ReadByte();

            PartDescSize = reader.ReadByte();
            Reserved = reader.ReadByte();
            PartsCount = reader.ReadUInt16();

            DataLength = reader.ReadUInt16();
            DataCrc = reader.ReadUInt32();

            if (_deserializePartsDesc)
            {
                // PartsCount alone decides how many descriptors are read; PartDescSize is not
                // consulted.
                PartsDesc = new List<MultiDataPartDesc>(PartsCount);
                for (var i = 0; i < PartsCount; i++)
                {
                    var part = new MultiDataPartDesc();
                    part.Deserialize(reader);
                    PartsDesc.Add(part);
                }
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write((byte)Stage);
            writer.Write(SectorIndex);

            writer.Write(PartDescSize);
            writer.Write(Reserved);
            writer.Write(PartsCount);

            writer.Write(DataLength);
            writer.Write(DataCrc);

            // PartsDesc must be set, and its count must equal PartsCount or the data will not read
            // back.
            foreach (var part in PartsDesc)
            {
                part.Serialize(writer);
            }
        }
    }
}
