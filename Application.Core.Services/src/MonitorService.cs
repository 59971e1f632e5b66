using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using Application.Core.Domain.Monitor;
using Application.Core.Services.OsmCommandClient;
using Application.Core.Utils;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;

namespace Application.Core.Services
{
    /// <summary>
    /// Keeps the log events received from the monitored device (each ReceivedSingleEventMessage),
    /// the oldest dropped beyond Constants.LogEventsLimit, and offers the event classes a log can
    /// be filtered by.
    /// </summary>
    public class MonitorService : IMonitorService
    {
        private readonly object _lock = new object();
        private readonly LinkedList<LogEvent> _logEvents = new LinkedList<LogEvent>();
        private readonly MvxSubscriptionToken _receivedEventToken;

        public MonitorService(IMvxMessenger messenger)
        {
            _receivedEventToken = messenger.Subscribe<ReceivedSingleEventMessage>(OnReceivedEvent, MvxReference.Strong);
        }

        /// <summary>
        /// One entry, selected, per event class shown to the user (the classes with a
        /// description), named by that description.
        /// </summary>
        public IEnumerable<MonitorFilteringEventType> GetMonitorFilteringEventTypes(Action selectionChanged)
        {
            return Enum.GetValues(typeof(MonitorEventClass))
                .Cast<MonitorEventClass>()
                .Where(c => typeof(MonitorEventClass).GetField(c.ToString())?.GetCustomAttribute<DescriptionAttribute>() != null)
                .Select(c => new MonitorFilteringEventType(c, c.EnumDescriptionToString(), selectionChanged))
                .ToList();
        }

        /// <summary>
        /// The received events that match, oldest first.
        /// </summary>
        public IEnumerable<LogEvent> GetLogEvents(Func<LogEvent, bool> predicate)
        {
            lock (_lock)
            {
                return _logEvents.Where(predicate).ToList();
            }
        }

        private void OnReceivedEvent(ReceivedSingleEventMessage message)
        {
            if (message.LogEvent == null)
            {
                return;
            }

            lock (_lock)
            {
                _logEvents.AddLast(message.LogEvent);
                while (_logEvents.Count > Constants.LogEventsLimit)
                {
                    _logEvents.RemoveFirst();
                }
            }
        }
    }
}
