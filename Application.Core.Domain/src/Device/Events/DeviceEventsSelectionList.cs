/*
 * Records, per monitoring event Id, whether that event is selected, and answers queries about the
 * selection. Entries exist only for events that were set at least once, and an event with no entry
 * counts as not selected.
 */
using Application.Core.Domain.Monitoring.MonitoringEvent;
using System.Collections.Generic;
using System.Linq;

namespace Application.Core.Domain.Device.Events
{
    public class DeviceEventsSelectionList : Dictionary<ushort, bool>
    {
        public DeviceEventsSelectionList() { }

        public bool Selected(MonitoringEventBase deviceEvent)
        {
            ushort key = deviceEvent.Id;
            if (!this.ContainsKey(key))
                return false;

            return base[key];
        }

        /// <summary>
        /// Inserts or overwrites, so each event Id has at most one entry.
        /// </summary>
        public void SetEvent(MonitoringEventBase deviceEvent, bool selected)
        {
            ushort key = deviceEvent.Id;
            if (this.ContainsKey(key))
            {
                base[key] = selected;
            }
            else
                Add(key, selected);
        }

        /// <summary>
        /// Only a List of MonitoringEventBase is examined; any other argument, including null,
        /// yields false. The loop returns as soon as a selected event has been found.
        /// </summary>
        public bool AnySelected(object deviceEventsListObject)
        {
            var Selected = false;
            if (deviceEventsListObject is List<MonitoringEventBase> monitoringEventsList)
            {
                foreach (var monitoringEvent in monitoringEventsList)
                {
                    if (Selected == true)
                        return Selected;

                    Selected = Selected | this.Selected(monitoringEvent);
                }
            }
            return Selected;
        }

        /// <summary>
        /// Counts every entry, selected or not, whereas SelectedEventsCount counts only true
        /// values.
        /// </summary>
        public int EventsCount => Count;

        public int SelectedEventsCount => this.Count(e => e.Value);

        public List<KeyValuePair<ushort, bool>> SortedList()
        {
            List<KeyValuePair<ushort, bool>> list = this.ToList();
            list.Sort((pair1, pair2) => pair1.Key.CompareTo(pair2.Key));
            return list;
        }

        public override string ToString()
        {
            return base.ToString();
        }

        /// <summary>
        /// Writes the key and the bool text between slashes; key 12 selected gives "/12True/".
        /// </summary>
        public static string ToString(KeyValuePair<ushort, bool> pair)
        {
            return "/" + pair.Key.ToString() + pair.Value.ToString() + "/";
        }
    }
}
