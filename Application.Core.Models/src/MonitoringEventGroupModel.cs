using Application.Core.Models.MonitoringEvent;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Application.Core.Models
{
    /// <summary>
    /// A named group of monitoring events. It may hold nested subgroups.
    /// </summary>
    public class MonitoringEventGroupModel
    {
        private string _descriptionForNotifications;
        private string _descriptionForStatus;

        public byte Id { get; set; }
        public string Name { get; set; }
        /// <summary>
        /// Use only if DescriptionForStatus and DescriptionForNotifications are empty
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// An empty string counts as unset. For example, with only Description set, this returns
        /// Description.
        /// </summary>
        public string DescriptionForStatus
        {
            get
            {
                if (!String.IsNullOrEmpty(_descriptionForStatus))
                {
                    return _descriptionForStatus;
                }

                return Description;
            }

            set
            {
                _descriptionForStatus = value;
            }
        }
        /// <summary>
        /// Falls back to DescriptionForStatus, which in turn falls back to Description. A group
        /// with only Description set therefore shows it in both places.
        /// </summary>
        public string DescriptionForNotifications
        {
            get
            {
                if (!String.IsNullOrEmpty(_descriptionForNotifications))
                {
                    return _descriptionForNotifications;
                }

                return DescriptionForStatus;
            }

            set
            {
                _descriptionForNotifications = value;
            }
        }
        public ICollection<MonitoringEventModelBase> MonitoringEvents { get; set; }
        public MonitoringEventGroupsModel SubGroups { get; set; }

        /// <summary>
        /// One header line, "* Name (Description)", with the brackets left out when Description is
        /// empty. Then each event's own ToString follows, with no separator added. The raw
        /// Description is used here, not the status or notification text.
        /// </summary>
        public override string ToString()
        {
            StringBuilder builderMonitoringEvents = new StringBuilder();
            string descriptionSuffix = String.IsNullOrEmpty(Description) ? "" : " (" + Description + ")";
            builderMonitoringEvents.Append("* " + Name + descriptionSuffix + Environment.NewLine);
            foreach (var e in MonitoringEvents)
            {
                builderMonitoringEvents.Append(e);
            }
            return builderMonitoringEvents.ToString();
        }

        /// <summary>
        /// Both collections start empty, so ToString and GetDeviceEvents work without null checks.
        /// </summary>
        public MonitoringEventGroupModel()
        {
            SubGroups = new MonitoringEventGroupsModel();
            MonitoringEvents = new List<MonitoringEventModelBase>();
        }

        /// <summary>
        /// Only events flagged for SMS notification are kept, in collection order. A new list is
        /// built on every call.
        /// </summary>
        public List<Core.Domain.Monitoring.MonitoringEvent.MonitoringEventBase> GetDeviceEvents()
        {
            return MonitoringEvents.Where(e => e.IsSmsNotificationEvent).Select(e => e.DeviceEvent).ToList();
        }
    }

    /// <summary>
    /// A named list type for groups. It adds no behavior.
    /// </summary>
    public class MonitoringEventGroupsModel : List<MonitoringEventGroupModel>
    {

    }
}
