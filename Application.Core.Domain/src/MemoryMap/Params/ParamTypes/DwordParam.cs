/*
 * Holds one unsigned 32-bit value behind the Param contract: conversion from any object, copying,
 * type-strict equality, and binary read and write. Derived parameters expose named flags through
 * GetBit and SetBit, which rewrite Value in place.
 */
using System;
using System.IO;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// Four bytes, big-endian in the memory image. Times are kept in units of 10 ms; custom parameters map their named fields to its bits and bytes.
    /// </summary>
    public class DwordParam : Param
    {
        public DwordParam()
        {
        }

        public DwordParam(int index)
            : base(index)
        {
        }

        public override ParamType ParamType => ParamType.Dword;

        public uint Value { get; set; }

        public override void AssignValue(object value)
        {
            // Convert.ToUInt32 throws OverflowException for negatives or values above
            // 4,294,967,295, and it rounds fractions to even, so 2.5 becomes 2.
            Value = Convert.ToUInt32(value);
        }

        public override Param ToStored()
        {
            // Builds a plain DwordParam, so a derived class's stored copy loses its own type and
            // its flag properties.
            return new DwordParam(Index) { Group = Group, Value = Value };
        }

        public override void CopyValueFrom(Param source)
        {
            Value = ((DwordParam)source).Value;
        }

        public override bool ValueEquals(Param other)
        {
            return other is DwordParam param && param.Value == Value;
        }

        public override void ReadValue(BinaryReader reader)
        {
            Value = reader.ReadUInt32();
        }

        public override void WriteValue(BinaryWriter writer)
        {
            writer.Write(Value);
        }

        protected bool GetBit(int bit)
        {
            // C# masks a uint shift count to its low five bits, so bit 32 tests bit 0.
            return (Value & (1u << bit)) != 0;
        }

        protected void SetBit(int bit, bool isSet)
        {
            // Example: Value 5 with SetBit(1, true) becomes 7, and a following SetBit(0, false)
            // gives 6.
            Value = isSet ? Value | (1u << bit) : Value & ~(1u << bit);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
