using System;
using System.Collections.Generic;

namespace Application.Core.Domain.Monitor.MonitorEvents
{
    /// <summary>
    /// One event as reported by a device, live or from its history. An event frame holds a
    /// time (seconds since 2000-01-01, four bytes little-endian), the event class, type and number
    /// (one byte each), the data kind (one byte) and the data in the remaining bytes.
    /// </summary>
    public class MonitorEventBase
    {
        public const int FrameHeaderLength = 8;

        public static readonly DateTime TimeBase = new DateTime(2000, 1, 1);

        public DateTime DateTime { get; set; }

        public MonitorEventClass Class { get; set; }

        public byte Type { get; set; }

        public byte Number { get; set; }

        public EventData Data { get; set; }

        public bool ShowOnLog { get; set; }

        public bool SaveToFile { get; set; }

        public string ImageResourceName { get; set; }

        public string ImageColor { get; set; }

        /// <summary>
        /// Sequential number of the history sector the event was read from.
        /// </summary>
        public int SectorNumber { get; set; }

        /// <summary>
        /// Position of the event within its history page.
        /// </summary>
        public int EventIndex { get; set; }

        public MonitorEventBase()
        {
            Data = new EventData();
            ShowOnLog = true;
            SaveToFile = true;
        }

        public EventNameParams GetNameParams()
        {
            return new EventNameParams
            {
                DateTime = DateTime,
                Class = Class,
                Type = Type,
                Number = Number,
                Data = Data?.Clone()
            };
        }

        /// <summary>
        /// Reads the events of one event frame; a frame may hold several events one after another,
        /// each preceded by its length byte. Returns what could be read before the frame ends.
        /// </summary>
        public static IEnumerable<MonitorEventBase> FromFrame(byte[] eventFrame)
        {
            var result = new List<MonitorEventBase>();
            if (eventFrame == null)
                return result;

            var offset = 0;
            while (offset < eventFrame.Length)
            {
                int length = eventFrame[offset];
                offset++;
                if (length < FrameHeaderLength || offset + length > eventFrame.Length)
                    break;

                var monitorEvent = new MonitorEventBase();
                var seconds = BitConverter.ToUInt32(eventFrame, offset);
                monitorEvent.DateTime = TimeBase.AddSeconds(seconds);
                monitorEvent.Class = (MonitorEventClass)(sbyte)eventFrame[offset + 4];
                monitorEvent.Type = eventFrame[offset + 5];
                monitorEvent.Number = eventFrame[offset + 6];
                var data = new byte[length - FrameHeaderLength];
                Array.Copy(eventFrame, offset + FrameHeaderLength, data, 0, data.Length);
                monitorEvent.Data = new EventData((EventDataType)eventFrame[offset + 7], data);
                result.Add(monitorEvent);
                offset += length;
            }

            return result;
        }
    }
} // namespace Application.Core.Domain.Monitor.MonitorEvents
