using System.IO;
using System.Text;

namespace Application.Core.Utils.BinaryReadersWriters
{
    public class BinaryReaderString : BinaryReader
    {
        public BinaryReaderString(Stream stream)
            : base(stream)
        {
        }

        public override string ReadString()
        {
            var sb = new StringBuilder();
            // Reads chars until NUL; the terminator is consumed but not returned, and running out
            // first throws.
            for (var c = ReadChar(); c != 0x0; c = ReadChar())
            {
                sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
