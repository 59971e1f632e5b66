using System.IO;
using Application.Core.Domain;
using Application.Core.Utils.BinaryReadersWriters;

namespace Application.Core.Services
{
    /// <summary>
    /// Binary form of ISerializable objects. Numbers are little-endian unless bigEndian is set;
    /// strings have no length prefix and, with stringWithZero, end with a zero byte.
    /// </summary>
    public class BinarySerializeService : IBinarySerializeService
    {
        public byte[] Serialize(ISerializable data, bool bigEndian = false, bool stringWithZero = false)
        {
            using (var stream = new MemoryStream())
            {
                using (var writer = bigEndian
                    ? (BinaryWriter)new BinaryWriterBigEndian(stream, stringWithZero)
                    : new BinaryWriterString(stream, stringWithZero))
                {
                    data.Serialize(writer);
                }

                return stream.ToArray();
            }
        }

        public T Deserialize<T>(byte[] data, bool bigEndian = false) where T : ISerializable, new()
        {
            var result = new T();

            using (var stream = new MemoryStream(data))
            using (var reader = bigEndian ? (BinaryReader)new BinaryReaderBigEndian(stream) : new BinaryReaderString(stream))
            {
                result.Deserialize(reader);
            }

            return result;
        }
    }
}
