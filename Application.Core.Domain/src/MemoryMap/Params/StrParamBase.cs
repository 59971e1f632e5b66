using System;
using System.IO;
using System.Text;

namespace Application.Core.Domain.MemoryMap.Params
{
    /// <summary>
    /// String parameter with a fixed byte capacity (Length). Values longer than Length are cut;
    /// in the memory image the text is UTF-8, zero padded to Length bytes.
    /// </summary>
    public abstract class StrParamBase : Param
    {
        private string _value = string.Empty;

        protected StrParamBase()
        {
        }

        protected StrParamBase(int index)
            : base(index)
        {
        }

        public abstract int Length { get; }

        public string Value
        {
            get => _value;
            set
            {
                var text = value ?? string.Empty;
                _value = text.Length > Length ? text.Substring(0, Length) : text;
            }
        }

        public override void AssignValue(object value)
        {
            Value = Convert.ToString(value);
        }

        public override void CopyValueFrom(Param source)
        {
            Value = ((StrParamBase)source).Value;
        }

        public override bool ValueEquals(Param other)
        {
            return other is StrParamBase str && str.Value == Value;
        }

        public override void ReadValue(BinaryReader reader)
        {
            var bytes = reader.ReadBytes(Length);
            var end = Array.IndexOf(bytes, (byte)0);
            Value = Encoding.UTF8.GetString(bytes, 0, end < 0 ? bytes.Length : end);
        }

        public override void WriteValue(BinaryWriter writer)
        {
            var buffer = new byte[Length];
            var bytes = EncodeValue(Length);
            Array.Copy(bytes, buffer, bytes.Length);
            writer.Write(buffer, 0, buffer.Length);
        }

        /// <summary>
        /// The UTF-8 bytes of Value, cut at a character boundary to at most maxBytes.
        /// </summary>
        protected byte[] EncodeValue(int maxBytes)
        {
            var text = Value;
            var bytes = Encoding.UTF8.GetBytes(text);
            while (bytes.Length > maxBytes)
            {
                text = text.Substring(0, text.Length - 1);
                bytes = Encoding.UTF8.GetBytes(text);
            }

            return bytes;
        }
    }
} // namespace Application.Core.Domain.MemoryMap.Params
