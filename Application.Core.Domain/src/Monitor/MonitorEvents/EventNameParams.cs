using System;
using System.Linq;

namespace Application.Core.Domain.Monitor.MonitorEvents
{
    /// <summary>
    /// What the log service needs to name one monitor event: its time, class, type, number and
    /// data. A text sent in fragments is put back together by joining the fragments' data.
    /// </summary>
    public class EventNameParams
    {
        public DateTime DateTime { get; set; }

        public MonitorEventClass Class { get; set; }

        public byte Type { get; set; }

        public byte Number { get; set; }

        public EventData Data { get; set; }

        /// <summary>
        /// Adds the data of the next fragment: after this data when reading forward, in front of
        /// it when reading backwards (newest first).
        /// </summary>
        public void Join(EventNameParams fragment, EventsDirection direction = EventsDirection.Normal)
        {
            if (fragment?.Data == null)
                return;

            if (Data == null)
            {
                Data = fragment.Data.Clone();
                return;
            }

            var bytes = direction == EventsDirection.Normal
                ? Data.VByteArray.Concat(fragment.Data.VByteArray)
                : fragment.Data.VByteArray.Concat(Data.VByteArray);
            Data = new EventData(Data.DataType, bytes.ToArray());
            if (direction != EventsDirection.Normal)
                DateTime = fragment.DateTime;
        }
    }
} // namespace Application.Core.Domain.Monitor.MonitorEvents
