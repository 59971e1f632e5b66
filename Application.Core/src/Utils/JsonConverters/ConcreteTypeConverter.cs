#region

using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

#endregion

namespace Application.Core.Utils.JsonConverters
{
    public class ConcreteTypeConverter<I, T> : JsonConverter
    {
        /// <summary>
        /// False, so serialization stays default and WriteJson is never reached.
        /// </summary>
        public override bool CanWrite => false;

        public override bool CanRead => true;

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(I);
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new InvalidOperationException("Use default serialization.");
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue,
                                        JsonSerializer serializer)
        {
            // Throws unless the current token is an object; existingValue is ignored.
            var jObject = JObject.Load(reader);
            var target = Activator.CreateInstance<T>();
            serializer.Populate(jObject.CreateReader(), target);
            return target;
        }
    }
}
