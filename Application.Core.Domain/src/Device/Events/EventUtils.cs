/*
 * Writes monitoring events to a debug log compactly, collapsing each run of events of one type
 * whose numbers rise by exactly one into a single line.
 */
using Application.Core.Domain.Monitoring.MonitoringEvent;
using Application.Core.Domain.MonitoringEvent;
using NLog;

namespace Application.Core.Domain.Device.Events
{
    public static class EventUtils
    {
        public static void LogEvents(Logger logger, MonitoringEventBase[] events)
        {
            int entryNumber = 1;

            MonitoringEventType previousEventType = MonitoringEventType.Unknown;
            byte previousEventNumber = 255;
            int firstEntryEventTypeValue = 0;
            string logEntry = null;

            // The loop runs one step past the end; that extra step counts as a new run, so the
            // last run gets flushed. An empty array logs nothing.
            for (int entry = 0; entry <= events.Length; entry++)
            {
                MonitoringEventBase monitoringEvent;
                MonitoringEventType eventType = MonitoringEventType.InputArm;
                byte eventNumber = 0;
                bool newEvent = true;
                if (entry < events.Length)
                {
                    monitoringEvent = events[entry];
                    eventType = monitoringEvent.EventType;
                    eventNumber = monitoringEvent.EventNumber;
                    newEvent = eventNumber - previousEventNumber != 1 || eventType != previousEventType || entry == 0;
                }

                if (newEvent)
                {
                    int eventRange = previousEventNumber - firstEntryEventTypeValue;
                    if (entry > 0)
                    {
                        // Numbers 0, 1, 2 of one type log "1: (code) Type,0-2 (3 events)"; the
                        // range suffix appears whenever a run holds two or more events.
                        // The leading number is the position of the run's first
                        // event, since entryNumber counts every event.
                        logger.Debug(logEntry + (eventRange > 0 ? $"-{previousEventNumber} ({eventRange + 1} events)" : ""));
                    }
                    previousEventType = eventType;
                    firstEntryEventTypeValue = eventNumber;
                    logEntry = $"{entryNumber}: ({(int)eventType}) {eventType},{eventNumber}";
                }

                previousEventNumber = eventNumber;
                entryNumber++;
            }
        }


    }
}
