using System;
using System.IO;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using JsonSubTypes;
using Newtonsoft.Json;

namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// One parameter of the device memory map, identified by its ParamType and Index. A wrapper
    /// class fixes its base index (and, for arrays, its element count); element i of an array
    /// lives at base index + i. In JSON the ParamType property picks the storage class.
    /// </summary>
    [JsonConverter(typeof(JsonSubtypes), nameof(ParamType))]
    [JsonSubtypes.KnownSubType(typeof(ByteParam), ParamType.Byte)]
    [JsonSubtypes.KnownSubType(typeof(WordParam), ParamType.Word)]
    [JsonSubtypes.KnownSubType(typeof(DwordParam), ParamType.Dword)]
    [JsonSubtypes.KnownSubType(typeof(Str8Param), ParamType.Str8)]
    [JsonSubtypes.KnownSubType(typeof(Str16Param), ParamType.Str16)]
    [JsonSubtypes.KnownSubType(typeof(Str32Param), ParamType.Str32)]
    [JsonSubtypes.KnownSubType(typeof(Str64Param), ParamType.Str64)]
    [JsonSubtypes.KnownSubType(typeof(Str128Param), ParamType.Str128)]
    [JsonSubtypes.KnownSubType(typeof(Str256Param), ParamType.Str256)]
    [JsonSubtypes.KnownSubType(typeof(DtaParam), ParamType.Dta)]
    [JsonSubtypes.KnownSubType(typeof(StrParam), ParamType.Str)]
    public abstract class Param
    {
        private int _baseIndex;

        protected Param()
        {
        }

        protected Param(int index)
        {
            _baseIndex = index;
            Index = index;
        }

        public int Index { get; set; }

        public ParamGroup Group { get; set; }

        public abstract ParamType ParamType { get; }

        /// <summary>
        /// Number of consecutive indexes an array wrapper owns; 1 for a single parameter.
        /// </summary>
        [JsonIgnore]
        public virtual int ElementCount => 1;

        /// <summary>
        /// Points the parameter at element <paramref name="element"/> of its array.
        /// </summary>
        public void SelectElement(int element)
        {
            if (element < 0 || element >= ElementCount)
            {
                throw new ArgumentOutOfRangeException(nameof(element), element, $"{GetType().Name} has {ElementCount} element(s)");
            }

            Index = _baseIndex + element;
        }

        /// <summary>
        /// Sets the stored value from a caller value (number, string ...) converted to the
        /// storage type.
        /// </summary>
        public abstract void AssignValue(object value);

        /// <summary>
        /// A plain storage parameter (ByteParam, Str16Param ...) holding this parameter's index,
        /// group and a copy of its value, as kept in a Config.
        /// </summary>
        public abstract Param ToStored();

        public abstract void CopyValueFrom(Param source);

        public abstract bool ValueEquals(Param other);

        public abstract void ReadValue(BinaryReader reader);

        public abstract void WriteValue(BinaryWriter writer);
    }
} // namespace Application.Core.Domain.MemoryMap.Params
