namespace Application.Core.Services.EventsMonitoringService.Utils
{
    using System.Linq;
    using Application.Core.Models;
    using Application.Core.Models.MonitoringEvent;
    using Application.Core.Utils;

    public class EventsGroupsBuilder
    {
        private readonly MonitoringEventGroupsModel _groups;

        public EventsGroupsBuilder()
        {
            _groups = new MonitoringEventGroupsModel();
        }

        public EventsGroupsBuilder AddGroup(string groupName)
        {
            // Omitted descriptions become empty strings, never null.
            return AddGroup(groupName, string.Empty);
        }

        public EventsGroupsBuilder AddGroup(string groupName, string description)
        {
            return AddGroup(groupName, description, string.Empty);
        }

        public EventsGroupsBuilder AddGroup(string groupName, string description, string descriptionStatus)
        {
            return AddGroup(groupName, description, descriptionStatus, string.Empty);
        }

        public EventsGroupsBuilder AddGroup(string groupName, string description, string descriptionStatus, string descriptionNotifications)
        {
            _groups.Add(new MonitoringEventGroupModel
            {
                Name = groupName,
                Description = description,
                DescriptionForStatus = descriptionStatus,
                DescriptionForNotifications = descriptionNotifications,
                MonitoringEvents = new System.Collections.Generic.List<MonitoringEventModelBase>()
            });

            return this;
        }

        /// <summary>
        /// The groups are added as given, and the last one becomes the target for later AddSubGroup
        /// and AddEvents calls.
        /// </summary>
        public EventsGroupsBuilder AddGroups(System.Collections.Generic.ICollection<MonitoringEventGroupModel> groups)
        {
            _groups.AddRange(groups);

            return this;
        }

        public EventsGroupsBuilder AddSubGroup(string groupName, string description, System.Collections.Generic.List<MonitoringEventModelBase> monitoringEvents)
        {
            // Subgroups always attach to the most recently added group, so AddGroup or AddGroups
            // must run first; Last() throws InvalidOperationException when no group exists yet.
            var lastGroup = _groups.Last();

            var subGroup = new MonitoringEventGroupModel
            {
                Name = Functions.StripMarks(groupName, true),
                Description = description,
                MonitoringEvents = new System.Collections.Generic.List<MonitoringEventModelBase>()
            };

            lastGroup.SubGroups.Add(subGroup);

            (subGroup.MonitoringEvents as System.Collections.Generic.List<MonitoringEventModelBase>)?.AddRange(monitoringEvents);

            return this;
        }

        /// <summary>
        /// Events go to the most recently added group and need at least one group to exist, as in
        /// AddSubGroup.
        /// </summary>
        public EventsGroupsBuilder AddEvents(System.Collections.Generic.List<MonitoringEventModelBase> events)
        {
            (_groups.Last()?.MonitoringEvents as System.Collections.Generic.List<MonitoringEventModelBase>)?.AddRange(events);

            return this;
        }

        public MonitoringEventGroupsModel Build()
        {
            // Returns the builder's own instance, so later calls on this builder still change the
            // returned collection.
            return _groups;
        }
    }
}
