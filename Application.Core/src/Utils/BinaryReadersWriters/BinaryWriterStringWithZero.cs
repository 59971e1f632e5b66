using System.IO;

namespace Application.Core.Utils.BinaryReadersWriters
{
    public class BinaryWriterStringWithZero : BinaryWriter
    {
        public BinaryWriterStringWithZero(Stream stream)
            : base(stream)
        {
        }

        /// <summary>
        /// Always ends with a zero byte, even for null, matching what BinaryReaderString stops on.
        /// </summary>
        public override void Write(string value)
        {
            if (value != null)
            {
                var chars = value.ToCharArray();
                base.Write(chars);
            }
            base.Write((byte)0);
        }
    }
}
