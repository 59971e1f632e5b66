/*
 * Holds one unsigned 16-bit value behind the Param contract: object conversion, copying,
 * type-strict equality, and two-byte binary read and write.
 */
using System;
using System.IO;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// Two bytes, big-endian in the memory image.
    /// </summary>
    public class WordParam : Param
    {
        public WordParam()
        {
        }

        public WordParam(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Word;

        public ushort Value { get; set; }

        public override void AssignValue(object value)
        {
            // Convert.ToUInt16 throws OverflowException outside 0 to 65,535, so assigning 70,000
            // fails and Value keeps its old content.
            Value = Convert.ToUInt16(value);
        }

        public override Param ToStored()
        {
            return new WordParam(Index) { Group = Group, Value = Value };
        }

        public override void CopyValueFrom(Param source)
        {
            // Throws InvalidCastException unless source is a WordParam.
            Value = ((WordParam)source).Value;
        }

        public override bool ValueEquals(Param other)
        {
            // A DwordParam holding the same number still compares unequal.
            return other is WordParam param && param.Value == Value;
        }

        public override void ReadValue(BinaryReader reader)
        {
            Value = reader.ReadUInt16();
        }

        public override void WriteValue(BinaryWriter writer)
        {
            writer.Write(Value);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
