using System.IO;
using System.Linq;

namespace Application.Core.Utils.BinaryReadersWriters
{
    /// <summary>
    /// Integers go out most significant byte first: Write(258) emits 00 00 01 02. Chars keep the
    /// base encoding.
    /// </summary>
    public class BinaryWriterBigEndian : BinaryWriter
    {
        private readonly bool _stringWithZero;

        public BinaryWriterBigEndian(Stream stream, bool stringWithZero)
            : base(stream)
        {
            _stringWithZero = stringWithZero;
        }

        public override void Write(int value)
        {
            var data = System.BitConverter.GetBytes(value).Reverse().ToArray();
            base.Write(data);
        }

        public override void Write(byte[] buffer)
        {
            base.Write(buffer);
        }

        public override void Write(long value)
        {
            var data = System.BitConverter.GetBytes(value).Reverse().ToArray();
            base.Write(data);
        }

        public override void Write(short value)
        {
            var data = System.BitConverter.GetBytes(value).Reverse().ToArray();
            base.Write(data);
        }

        public override void Write(ushort value)
        {
            var data = System.BitConverter.GetBytes(value).Reverse().ToArray();
            base.Write(data);
        }

        public override void Write(ulong value)
        {
            var data = System.BitConverter.GetBytes(value).Reverse().ToArray();
            base.Write(data);
        }

        public override void Write(uint value)
        {
            var data = System.BitConverter.GetBytes(value).Reverse().ToArray();
            base.Write(data);
        }

        public override void Write(string value)
        {
            // Null writes no characters but still gets the zero byte when _stringWithZero is set.
            if (value != null)
            {
                // The chars go through the base encoding, with no length prefix.
                base.Write(value.ToCharArray());
            }
            if (_stringWithZero)
            {
                base.Write((byte) 0);
            }
        }
    }
}
