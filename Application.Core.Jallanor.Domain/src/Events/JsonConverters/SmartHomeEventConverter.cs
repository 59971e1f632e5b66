/*
 * Json.NET converter for events that picks the concrete class before filling it. ReadJson buffers
 * the whole object, and CreateEvent chooses an empty instance from the Source property, or from
 * Name as well for Smarthome events. The serializer then fills that instance from the same
 * buffered object. Property names are looked up ignoring case. A missing or null Source is
 * accepted only when the requested type is concrete, in which case that type is created as it is.
 */
using System;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Events.Types.Zw;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Application.Core.Jallanor.Domain.Events.JsonConverters
{
    /// <summary>
    /// Reads a JallanorEvent as the concrete type its written Source (and, for Z-Wave events,
    /// Name) stands for. Writing is left to the default serialization, which writes Source too.
    /// </summary>
    public class SmartHomeEventConverter : JsonConverter
    {
        public override bool CanWrite
        {
            get
            {
                return false;
            }
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(JallanorEvent).IsAssignableFrom(objectType);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // The object is loaded in full so that Source and Name can be read before the type is
            // known, and then read a second time to populate.
            var jObject = JObject.Load(reader);
            var jallanorEvent = CreateEvent(jObject, objectType);

            using (var objectReader = jObject.CreateReader())
            {
                // Populating the instance made above keeps the concrete type chosen by
                // CreateEvent.
                serializer.Populate(objectReader, jallanorEvent);
            }

            return jallanorEvent;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // CanWrite is false, so the serializer never calls this.
            throw new NotSupportedException();
        }

        private static JallanorEvent CreateEvent(JObject jObject, Type objectType)
        {
            var sourceToken = jObject.GetValue(nameof(JallanorEvent.Source), StringComparison.OrdinalIgnoreCase);
            if (sourceToken == null || sourceToken.Type == JTokenType.Null)
            {
                // Reading straight into ZoneEvent with no Source still works, but reading into the
                // abstract ZwEvent throws.
                if (!objectType.IsAbstract)
                    return (JallanorEvent)Activator.CreateInstance(objectType);

                throw new JsonSerializationException($"Event without {nameof(JallanorEvent.Source)}: {jObject}");
            }

            var source = sourceToken.ToObject<JallanorEventSource>();
            switch (source)
            {
                case JallanorEventSource.CPX:
                    return new CpxEvent();
                case JallanorEventSource.Monitoring:
                    return new ZoneEvent();
                case JallanorEventSource.TIME:
                    return new TimeEvent();
                case JallanorEventSource.SCENE:
                    return new SceneEvent();
                case JallanorEventSource.Smarthome:
                    // All Z-Wave events share one source, so Name picks the class. A missing Name
                    // gives null, which the switch below sends to its throwing default.
                    return CreateZwEvent(jObject.GetValue(nameof(JallanorEvent.Name), StringComparison.OrdinalIgnoreCase)?.ToString());
                default:
                    throw new JsonSerializationException($"Unknown event source {source}");
            }
        }

        /// <summary>
        /// The node is read from Detail when the event is populated.
        /// </summary>
        private static ZwEvent CreateZwEvent(string name)
        {
            // These names are the ones each subclass passes to the ZwEvent constructor. Any other
            // name throws, and Populate later replaces the Detail that node 0 produced.
            switch (name)
            {
                case "BATTERY_LEVEL":
                    return new BatteryLevelEvent(0);
                case "THERMOSTAT_MODE":
                    return new ThermostatModeEvent(0);
                case "TEMPERATURE":
                    return new TemperatureEvent(0);
                case "SWITCH":
                    return new SwitchEvent(0);
                case "SETPOINT":
                    return new SetpointEvent(0);
                case "POWER_LEVEL":
                    return new PowerLevelEvent(0);
                case "MULTISWITCH":
                    return new MultiswitchEvent(0);
                default:
                    throw new JsonSerializationException($"Unknown Z-Wave event {name}");
            }
        }
    }
}
