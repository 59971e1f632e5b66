using System.IO;

namespace Application.Core.Utils.BinaryReadersWriters
{
    public class BinaryWriterString : BinaryWriter
    {
        private readonly bool _stringWithZero;

        public BinaryWriterString(Stream stream, bool stringWithZero)
            : base(stream)
        {
            _stringWithZero = stringWithZero;
        }

        /// <summary>
        /// No length prefix; chars use the writer's encoding. A null value writes only the optional
        /// zero byte.
        /// </summary>
        public override void Write(string value)
        {
            if (value != null)
            {
                base.Write(value.ToCharArray());
            }
            if (_stringWithZero)
            {
                base.Write((byte)0);
            }
        }
    }
}
