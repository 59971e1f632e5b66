using System;
using System.Globalization;
using Application.Core.Domain.Monitor.MonitorEvents;
using Application.Core.Models;

namespace Application.Core.Domain.Monitor
{
    /// <summary>
    /// One named entry of the event log: the event's time and class, its display text and how it
    /// is shown. Entries of one day share a GroupDate; the list marks the first entry of each day
    /// as the group starter. In CSV form a line is "id;date time;class;text" with the text quoted.
    /// </summary>
    public class LogEvent
    {
        private const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";

        public int Id { get; set; }

        public DateTime DateTime { get; set; }

        public DateTime GroupDate => DateTime.Date;

        public bool IsGroupStarter { get; set; }

        public ModelGroup Group { get; set; }

        public MonitorEventClass EventClass { get; set; }

        public string Text { get; set; }

        public bool ShowOnLog { get; set; }

        public bool SaveToFile { get; set; }

        public string ImageResourceName { get; set; }

        public string ImageColor { get; set; }

        public MonitorEventBase MonitorEvent { get; }

        public LogEvent(DateTime dateTime, MonitorEventBase monitorEvent)
        {
            DateTime = dateTime;
            MonitorEvent = monitorEvent;
            EventClass = monitorEvent?.Class ?? MonitorEventClass.Unknown;
            ShowOnLog = monitorEvent?.ShowOnLog ?? true;
            SaveToFile = monitorEvent?.SaveToFile ?? true;
            Group = new ModelGroup { GroupTitle = dateTime.ToString("d", CultureInfo.CurrentCulture) };
        }

        public override string ToString()
        {
            return $"{DateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture)} {Text}";
        }

        public string ToStringCSV()
        {
            var text = (Text ?? string.Empty).Replace("\"", "\"\"");
            return $"{Id};{DateTime.ToString(DateTimeFormat, CultureInfo.InvariantCulture)};{EventClass};\"{text}\"";
        }

        /// <summary>
        /// Reads a line written by ToStringCSV and gives it the Id passed in. A line that is not
        /// such a line (a header, for example) gives null.
        /// </summary>
        public static LogEvent FromStringCSV(string line, int id)
        {
            if (string.IsNullOrWhiteSpace(line))
                return null;

            var fields = line.TrimEnd('\r').Split(new[] { ';' }, 4);
            if (fields.Length < 4)
                return null;

            if (!DateTime.TryParseExact(fields[1], DateTimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out var dateTime))
                return null;

            if (!Enum.TryParse(fields[2], out MonitorEventClass eventClass))
                eventClass = MonitorEventClass.Unknown;

            var text = fields[3];
            if (text.Length >= 2 && text.StartsWith("\"") && text.EndsWith("\""))
                text = text.Substring(1, text.Length - 2).Replace("\"\"", "\"");

            return new LogEvent(dateTime, null)
            {
                Id = id,
                EventClass = eventClass,
                Text = text
            };
        }
    }
} // namespace Application.Core.Domain.Monitor
