namespace Application.Core.Services
{
    /// <summary>
    /// Text (JSON) form of objects.
    /// </summary>
    public interface ISerializeService
    {
        object Serialize(object data);
        T Deserialize<T>(string data);
    }
}
