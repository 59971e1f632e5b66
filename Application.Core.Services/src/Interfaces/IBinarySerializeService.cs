using Application.Core.Domain;

namespace Application.Core.Services
{
    /// <summary>
    /// Binary form of the objects that write themselves to a stream.
    /// </summary>
    public interface IBinarySerializeService
    {
        byte[] Serialize(ISerializable data, bool bigEndian = false, bool stringWithZero = false);
        T Deserialize<T>(byte[] data, bool bigEndian = false) where T : ISerializable, new();
    }
}
