using Newtonsoft.Json;

namespace Application.Core.Services
{
    /// <summary>
    /// JSON through Newtonsoft.Json; polymorphic members carry their own converters.
    /// </summary>
    public class JsonSerializeService : ISerializeService
    {
        public object Serialize(object data)
        {
            return JsonConvert.SerializeObject(data, Formatting.Indented);
        }

        public T Deserialize<T>(string data)
        {
            return JsonConvert.DeserializeObject<T>(data);
        }
    }
}
