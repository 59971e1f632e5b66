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
                base.Write(value.ToCharArray());
            }
            base.Write((byte)0);
        }
    }
}
