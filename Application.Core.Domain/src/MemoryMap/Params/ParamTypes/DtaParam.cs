/*
 * Keeps a variable-length data pool block and is the base for parameters whose content is encoded
 * inside that block. SetValue stores the block and decodes its used bytes through ReadData with a
 * big-endian reader. GetData encodes through WriteData, which by default writes back the used raw
 * bytes. ToStored, ValueEquals and WriteValue all re-encode through GetData, so they compare and
 * write the wrapper's current content rather than the old raw bytes. ReadValue and WriteValue use
 * a layout of allocated size, used size, then the allocated block.
 */
using System;
using System.IO;
using System.Linq;
using Application.Core.Utils.BinaryReadersWriters;

namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
{
    /// <summary>
    /// Variable-length parameter kept in the data pool. A plain DtaParam holds the raw bytes;
    /// list wrappers override ReadData/WriteData to turn the bytes into their lists and back
    /// (big-endian, as the rest of the memory image).
    /// </summary>
    public class DtaParam : Param
    {
        public DtaParam()
        {
            // Starts with an empty data array so GetData, ToStored and WriteValue can run before
            // any value is set.
            Value = new DtaParamInPool { Data = new byte[0] };
        }

        public DtaParam(int index)
            : base(index)
        {
            Value = new DtaParamInPool { Data = new byte[0] };
        }

        public override ParamType ParamType => ParamType.Dta;

        public DtaParamInPool Value { get; set; }

        /// <summary>
        /// Takes the pool block and decodes its used bytes into the wrapper's content.
        /// </summary>
        public void SetValue(DtaParamInPool value)
        {
            Value = value;
            // Clamps the used count to the array length: UsedBytes 10 with an 8-byte array decodes
            // 8 bytes, and a null array decodes nothing.
            var used = Math.Min(value.UsedBytes, value.Data?.Length ?? 0);
            using (var reader = new BinaryReaderBigEndian(new MemoryStream(value.Data ?? new byte[0], 0, used)))
            {
                ReadData(reader);
            }
        }

        /// <summary>
        /// The encoded content of the parameter.
        /// </summary>
        public byte[] GetData()
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = new BinaryWriterBigEndian(stream, false))
                {
                    WriteData(writer);
                }

                // ToArray runs after the writer's using block ends, and a MemoryStream returns its
                // bytes even when closed.
                return stream.ToArray();
            }
        }

        protected virtual void ReadData(BinaryReader reader)
        {
        }

        protected virtual void WriteData(BinaryWriter writer)
        {
            // Uses the same clamp as SetValue, so only bytes that exist in Data are written.
            var used = Math.Min(Value.UsedBytes, Value.Data?.Length ?? 0);
            writer.Write(Value.Data ?? new byte[0], 0, used);
        }

        public override void AssignValue(object value)
        {
            if (value is DtaParamInPool pool)
            {
                SetValue(pool.Copy());
            }
            else
            {
                // Any other value must be a byte array. It is copied, so the caller's later
                // changes to it don't reach this parameter.
                var data = (byte[])value;
                SetValue(new DtaParamInPool { AllocatedBytes = data.Length, UsedBytes = data.Length, Data = data.ToArray() });
            }
        }

        public override Param ToStored()
        {
            var data = GetData();
            // The allocation never drops below the encoded length, so a 4-byte allocation holding
            // 6 encoded bytes is stored as 6.
            var pool = new DtaParamInPool
            {
                AllocatedBytes = Math.Max(Value?.AllocatedBytes ?? 0, data.Length),
                UsedBytes = data.Length,
                Data = data,
            };
            return new DtaParam(Index) { Group = Group, Value = pool };
        }

        public override void CopyValueFrom(Param source)
        {
            SetValue(((DtaParam)source).Value.Copy());
        }

        public override bool ValueEquals(Param other)
        {
            // Equality also needs the same allocation, so equal content in blocks of 8 and 16
            // bytes compares unequal.
            return other is DtaParam dta
                && dta.Value.AllocatedBytes == Value.AllocatedBytes
                && dta.GetData().SequenceEqual(GetData());
        }

        public override void ReadValue(BinaryReader reader)
        {
            var allocated = (int)reader.ReadUInt32();
            var used = (int)reader.ReadUInt32();
            // The whole allocated block is read and only its first used bytes are kept. Allocated
            // 8 with used 5 reads 8 bytes and keeps 5. If used exceeds what was read, the rest
            // stays zero.
            var block = reader.ReadBytes(allocated);
            var data = new byte[used];
            Array.Copy(block, data, Math.Min(used, block.Length));
            SetValue(new DtaParamInPool { AllocatedBytes = allocated, UsedBytes = used, Data = data });
        }

        public override void WriteValue(BinaryWriter writer)
        {
            var data = GetData();
            // Pads the encoded data with zeros up to the allocation, so 5 data bytes in an 8-byte
            // allocation write 8, then 5, then an 8-byte block.
            var allocated = Math.Max(Value.AllocatedBytes, data.Length);
            var block = new byte[allocated];
            Array.Copy(data, block, data.Length);
            writer.Write((uint)allocated);
            writer.Write((uint)data.Length);
            writer.Write(block, 0, block.Length);
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params.ParamTypes
