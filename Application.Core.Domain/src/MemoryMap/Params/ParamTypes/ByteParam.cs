/*
 * Stores one byte for a memory-map index and implements Param's operations on it. These are
 * assignment through Convert.ToByte, conversion to a stored ByteParam, copy and compare, and a
 * one-byte binary read and write. GetBit and SetBit give subclasses single-bit access, so named
 * flags map onto bits of Value.
 */
using System;
using System.IO;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// One byte. Custom byte parameters map their named fields to its bits.
    /// </summary>
    public class ByteParam : Param
    {
        public ByteParam()
        {
        }

        public ByteParam(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Byte;

        public byte Value { get; set; }

        public override void AssignValue(object value)
        {
            // Convert.ToByte throws OverflowException for numbers outside 0 to 255, such as 256.
            Value = Convert.ToByte(value);
        }

        public override Param ToStored()
        {
            return new ByteParam(Index) { Group = Group, Value = Value };
        }

        public override void CopyValueFrom(Param source)
        {
            // Throws InvalidCastException if the source is not a ByteParam.
            Value = ((ByteParam)source).Value;
        }

        public override bool ValueEquals(Param other)
        {
            return other is ByteParam param && param.Value == Value;
        }

        public override void ReadValue(BinaryReader reader)
        {
            Value = reader.ReadByte();
        }

        public override void WriteValue(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        protected bool GetBit(int bit)
        {
            return (Value & (1u << bit)) != 0;
        }

        protected void SetBit(int bit, bool isSet)
        {
            // Value 0x05 with SetBit(2, false) clears 0x04 and gives 0x01; SetBit(1, true) then
            // gives 0x03.
            Value = (byte)(isSet ? Value | (1u << bit) : Value & ~(1u << bit));
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
