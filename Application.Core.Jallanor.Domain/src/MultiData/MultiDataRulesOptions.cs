using System;
using System.Collections.Generic;
using System.IO;
using Application.Core.Domain;
using Application.Core.Utils;

namespace Application.Core.Jallanor.Domain.MultiData
{
    /// <summary>
    /// A fixed 52-byte block followed by the event table. The 52 bytes are 4 single bytes, 3×4
    /// rights, a 32-byte label and 4 more single bytes.
    /// </summary>
    public class MultiDataRulesOptions : ISerializable
    {
        public static int LabelSize
        {
            get
            {
                return 32;
            }
        }

        public byte RuleNumber { get; set; }
        public byte NextOptionsPart { get; set; }
        public byte Activity { get; set; }
        public byte Ownership { get; set; }

        public uint RightsToView { get; set; }
        public uint RightsToModify { get; set; }
        public uint RightsToExec { get; set; }

        public string Label { get; set; }
        public byte EventTableElementSize { get; set; }
        public byte EventTableElementsCount { get; set; }

        public byte Reserved { get; set; }
        public byte EventTableOffset { get; set; }

        public ICollection<MultiDataEvent> Events { get; set; }

        /// <summary>
        /// Events must not be null. For example, 3 events give 52+3×12=88 bytes.
        /// </summary>
        public int Size
        {
            get
            {
                return 52 + MultiDataEvent.Size * Events.Count;
            }
        }
        public void Deserialize(BinaryReader reader)
        {
            RuleNumber = reader.ReadByte();
            NextOptionsPart = reader.ReadByte();
            Activity = reader.ReadByte();
            Ownership = reader.ReadByte();

            RightsToView = reader.ReadUInt32();
            RightsToModify = reader.ReadUInt32();
            RightsToExec = reader.ReadUInt32();

            // The label is a fixed 32-byte field; trailing NUL padding is dropped on read.
            Label = reader.ReadBytes(LabelSize).ToUTF8String().TrimEnd('\0');
            EventTableElementSize = reader.ReadByte();
            EventTableElementsCount = reader.ReadByte();
            Reserved = reader.ReadByte();
            EventTableOffset = reader.ReadByte();

            // Only EventTableElementsCount drives the loop. Element size and offset are read but
            // not used to position entries, so the table must follow the fixed block directly.
            Events = new List<MultiDataEvent>(EventTableElementsCount);
            for (var i = 0; i < EventTableElementsCount; i++)
            {
                var ev = new MultiDataEvent();
                ev.Deserialize(reader);
                Events.Add(ev);
            }
        }

        public void Serialize(BinaryWriter writer)
        {
            writer.Write(RuleNumber);
            writer.Write(NextOptionsPart);
            writer.Write(Activity);
            writer.Write(Ownership);

            writer.Write(RightsToView);
            writer.Write(RightsToModify);
            writer.Write(RightsToExec);

            // The label bytes are cut or zero-padded to fill the 32-byte field that Deserialize
            // reads back. The cut never splits a UTF-8 character.
            var labelBytes = Label.ToBytes();
            var labelLength = Math.Min(labelBytes.Length, LabelSize);
            while (labelLength < labelBytes.Length && (labelBytes[labelLength] & 0xC0) == 0x80)
            {
                labelLength--;
            }
            writer.Write(labelBytes, 0, labelLength);
            for (var i = 0; i < LabelSize - labelLength; i++)
            {
                writer.Write((byte)0x00);
            }
            
            writer.Write(EventTableElementSize);
            writer.Write(EventTableElementsCount);
            writer.Write(Reserved);
            writer.Write(EventTableOffset);

            // The written EventTableElementsCount must equal the number of events written here, or
            // reading will misalign.
            foreach (var e in Events)
            {
                e.Serialize(writer);
            }
        }
    }
}
