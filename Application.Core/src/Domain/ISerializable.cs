using System.IO;

namespace Application.Core.Domain
{
    /// <summary>
    /// Distinct from System.Runtime.Serialization.ISerializable; the passed reader or writer sets
    /// byte order.
    /// </summary>
    public interface ISerializable
    {
        void Deserialize(BinaryReader reader);
        void Serialize(BinaryWriter writer);
    }
}
