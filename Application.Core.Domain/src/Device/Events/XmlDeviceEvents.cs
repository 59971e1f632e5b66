/*
 * Loads the monitoring event definitions for one device model from XML and prepares them for use.
 * Deserialize parses the text into a second instance, takes over its lists, then walks each events
 * list: it records the list's position per event class, keeps only event types meant for the
 * device, attaches shared detail lists, sets counts from the device's counts and resolves
 * extra-data schemes. It finally builds the Settings dictionary that GetSetting reads. Each
 * Deserialize call replaces all state, and shared detail lists are changed in place while event
 * types are processed, so their order matters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using System.IO;
using NLog;
using Application.Core.Domain.Monitor;
using Application.Core.Domain.Monitor.XmlEventsSettings;
using Application.Core.Domain.Monitoring.Base;
using Application.Core.Domain.Monitoring.MonitoringEvent;

namespace Application.Core.Domain.Device.Events
{
    public class XmlDeviceEvents
    {
        [XmlArray("SettingsList")]
        [XmlArrayItem(typeof(Setting), ElementName = "Setting")]
        public List<Setting> SettingsList { get; set; }

        [XmlArray("EventsLists")]
        [XmlArrayItem(typeof(EventsList), ElementName = "EventsList")]
        public List<EventsList> EventsLists { get; set; }

        /// <summary>
        /// Maps an event class to the index of its list in EventsLists; an aliased class reuses the
        /// index of the class it names.
        /// </summary>
        [XmlIgnore]
        public Dictionary<MonitorEventClass, int> EventClassIndex;

        [XmlArray("EventDetailsLists")]
        [XmlArrayItem(typeof(EventDetailsList), ElementName = "EventDetailsList")]
        public List<EventDetailsList> EventDetailsLists { get; set; }

        [XmlArray("ExtraDataSchemes")]
        [XmlArrayItem(typeof(ExtraDataScheme), ElementName = "ExtraDataScheme")]
        public List<ExtraDataScheme> ExtraDataSchemes { get; set; }


        /// <summary>
        /// Built from SettingsList during Deserialize; the XML fills only the list.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, string> Settings { get; set; }

        [XmlIgnore]
        private readonly Logger _logger;

        public XmlDeviceEvents()
        {
            Initialize();
            _logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Also called at the start of Deserialize, so index and settings entries from an earlier
        /// load do not carry over.
        /// </summary>
        private void Initialize()
        {
            EventsLists = new List<EventsList>();
            EventClassIndex = new Dictionary<MonitorEventClass, int>();
            EventDetailsLists = new List<EventDetailsList>();
            ExtraDataSchemes = new List<ExtraDataScheme>();
            SettingsList = new List<Setting>();
            Settings = new Dictionary<string, string>();
        }

        /// <summary>
        /// Merges two detail lists by Number like the merge step of a merge sort, working on sorted
        /// copies so neither input is reordered. On equal numbers the add entry replaces the base
        /// entry, or removes it when marked Delete. Example: base 1, 2, 4 and add 2 (Delete), 3: 1
        /// is taken from base, both 2s are dropped, 3 comes from add as it is below 4, then base 4
        /// is taken, giving 1, 3, 4.
        /// </summary>
        private List<EventDetail> MergeDetails(List<EventDetail> baseList0, List<EventDetail> addList0)
        {
            List<EventDetail> baseList = baseList0.OrderBy(x => x.Number).ToList();
            List<EventDetail> addList = addList0.OrderBy(x => x.Number).ToList();
            List<EventDetail> list = new List<EventDetail>();
            int baseIx = 0;
            int addIx = 0;
            bool going = true;
            while (going)
            {
                bool baseLeft = baseIx < baseList.Count;
                bool addLeft = addIx < addList.Count;
                if (baseLeft || addLeft)
                {
                    // Take first add entry when no more base entries left.
                    if (!baseLeft)
                    {
                        list.Add(addList[addIx]);
                        addIx++;
                        continue;
                    }
                    // Take first base entry when no more add entries left.
                    if (!addLeft)
                    {
                        list.Add(baseList[baseIx]);
                        baseIx++;
                        continue;
                    }
                    // If base entry key is smaller than add entry key,
                    // take base entry.
                    if (baseList[baseIx].Number < addList[addIx].Number)
                    {
                        list.Add(baseList[baseIx]);
                        baseIx++;
                        continue;
                    }
                    // If add entry key is smaller than base entry key,
                    // take add entry.
                    if (baseList[baseIx].Number > addList[addIx].Number)
                    {
                        list.Add(addList[addIx]);
                        addIx++;
                        continue;
                    }
                    // Both keys are the same. Add add entry, if it is not delete marked.
                    if (!addList[addIx].Delete)
                        list.Add(addList[addIx]);
                    baseIx++;
                    addIx++;
                    continue;
                }
                going = false;
            }
            return list;
        }

        /// <summary>
        /// Turns a capability selector into the matching count from the device; any selector not
        /// listed gives 1.
        /// </summary>
        private int GetCaps(CapsSelect select, DeviceCounts counts)
        {
            int n = 1;
            switch (select)
            {
                case CapsSelect.InputCount:
                    n = counts.WiredInputs;
                    break;
                case CapsSelect.OutputCount:
                    n = counts.WiredOutputs;
                    break;
                case CapsSelect.PartitionCount:
                    n = counts.Partitions;
                    break;
                case CapsSelect.RemoteDeviceCaps:
                    n = counts.WirelessInputsDetectorsPircam;
                    break;
                case CapsSelect.WirelessOutputCount:
                    n = counts.WirelessOutputs;
                    break;
            }

            return n;
        }

        public void Deserialize(string text, IDevice device)
        {
            var xmlSerializer = new XmlSerializer(typeof(XmlDeviceEvents));
            var deviceType = device.Type;
            // The enum name, such as LX400XC, is what the Device and DeviceExclude lists are
            // compared with.
            var targetDevice = deviceType.ToString();

            using (var stringReader = new StringReader(text))
            {
                Initialize();
                // If parsing throws, the error is logged and this empty instance is used, so the
                // lists end up empty and no events load.
                var xmlDeviceEvents = new XmlDeviceEvents();

                try
                {
                    xmlDeviceEvents = xmlSerializer.Deserialize(stringReader) as XmlDeviceEvents;
                }
                catch (Exception ex)
                {
                    string inner = "Cannot load events: " + ex.Message;
                    if (ex.InnerException != null)
                        inner += " (" + ex.InnerException.Message + ")";

                    _logger.Error(inner);
                }

                SettingsList = xmlDeviceEvents.SettingsList;
                EventsLists = xmlDeviceEvents.EventsLists;
                EventDetailsLists = xmlDeviceEvents.EventDetailsLists;
                ExtraDataSchemes = xmlDeviceEvents.ExtraDataSchemes;

                for (int k = 0; k < EventsLists.Count; k++)
                {
                    var EventList = EventsLists[k];
                    var eventClass = EventList.Class;

                    // Handle event class aliasing.
                    if (null != EventList.UseEventClass)
                    {
                        try
                        {
                            // The class named by UseEventClass must appear earlier in EventsLists;
                            // otherwise the parse or lookup throws, the exception is swallowed and
                            // the aliasing class gets no index. Either way this list's own event
                            // types are left unfiltered.
                            MonitorEventClass useClass = (MonitorEventClass)Enum.Parse(typeof(MonitorEventClass), EventList.UseEventClass);
                            EventClassIndex[eventClass] = EventClassIndex[useClass];
                        }
                        catch (Exception) { }

                        continue;
                    }
                    EventClassIndex[eventClass] = k;

                    var eventTypes = EventsLists[k].EventTypes;
                    var filteredEventTypes = new List<EventType>();

                    for (int i = 0; i < eventTypes.Count; i++)
                    {
                        // eventType is the same object as eventTypes[i], so every change below
                        // is made to the event type read from the XML.
                        EventType eventType = eventTypes[i];

                        bool acceptDevice = true;
                        // A Device list limits the type to the named models; entries are compared
                        // exactly, without trimming spaces, and a missing list accepts every
                        // model.
                        if (eventType.Device != null)
                        {
                            acceptDevice = false;

                            var candidates = eventType.Device.Split(',');
                            foreach (var candidate in candidates) if (candidate == targetDevice)
                            {
                                acceptDevice = true;
                                break;
                            }
                        }

                        if (acceptDevice)
                        {
                            // DeviceExclude is checked after Device, so a model named in both is
                            // rejected.
                            if (eventType.DeviceExclude != null)
                            {
                                var candidates = eventType.DeviceExclude.Split(',');
                                foreach (var candidate in candidates) if (candidate == targetDevice)
                                {
                                    acceptDevice = false;
                                }
                            }
                        }

                        if (acceptDevice)
                        {
                            if (eventType.UseEventDetails != null)
                            {
                                // Detail lists are looked up by name; an unknown name leaves the
                                // type's own details unchanged.
                                var details = EventDetailsLists.Find(x => x.Name == eventType.UseEventDetails);
                                if (details != null)
                                {
                                    // A zero count takes the size of the shared list before
                                    // merging, but when the type has its own details the count is
                                    // then set to the merged size.
                                    if (eventType.EventCount == 0)
                                        eventTypes[i].EventCount = details.EventDetails.Count;

                                    if (eventTypes[i].EventDetails.Count > 0)
                                    {
                                        // The merged result replaces the shared list itself, so
                                        // event types processed later that name the same list see
                                        // these changes too.
                                        details.EventDetails = MergeDetails(details.EventDetails, eventTypes[i].EventDetails);
                                        EventsLists[k].EventTypes[i].EventCount = details.EventDetails.Count;
                                    }
                                    eventType.EventDetails = details.EventDetails;
                                }
                            }

                            // A defined CapsCount takes precedence over any count set above;
                            // InputCount on a model with 9 wired inputs gives 9 events.
                            if (Enum.IsDefined(typeof(CapsSelect), eventType.CapsCount))
                                eventType.EventCount = GetCaps(eventType.CapsCount, device.Counts);

                            // Guarantees at least one event per accepted type, including when a
                            // capability count is zero.
                            if (eventType.EventCount == 0)
                                eventType.EventCount = 1;

                            string extraDataSchemeName = "";
                            if (!string.IsNullOrEmpty(EventsLists[k].ExtraData))
                                extraDataSchemeName = EventsLists[k].ExtraData;

                            // A type's own ExtraData, even an empty one, overrides the list-level
                            // name.
                            if (eventType.ExtraData != null)
                                extraDataSchemeName = eventType.ExtraData;

                            // With no name, no schemes loaded, or a name that matches no scheme,
                            // ExtraData is cleared to null.
                            if ((extraDataSchemeName != "") && ExtraDataSchemes.Count>0)
                            {
                                var scheme = ExtraDataSchemes.Find(x => x.Name == extraDataSchemeName);
                                if (scheme != null)
                                {
                                    eventType.ExtraData = extraDataSchemeName;
                                    // Each scheme entry resolves its shared detail list the same
                                    // way event types do, then is appended to the event type's
                                    // scheme together with the scheme's name, pattern and join.
                                    for (int j = 0; j < scheme.ExtraDataList.Count; j++)
                                    {
                                        ExtraData extra = scheme.ExtraDataList[j];

                                        if (extra.UseEventDetails != null)
                                        {
                                            var schemeDetails = EventDetailsLists.Find(y => y.Name == extra.UseEventDetails);
                                            if (schemeDetails != null)
                                            {
                                                if (extra.EventDetails.Count > 0)
                                                {
                                                    schemeDetails.EventDetails = MergeDetails(schemeDetails.EventDetails, extra.EventDetails);
                                                }
                                                scheme.ExtraDataList[j].EventDetails = schemeDetails.EventDetails;
                                            }
                                            extra.EventDetails = schemeDetails?.EventDetails ?? extra.EventDetails;
                                        }

                                        eventType.ExtraDataScheme.Name = scheme.Name;
                                        eventType.ExtraDataScheme.Pattern = scheme.Pattern;
                                        eventType.ExtraDataScheme.Join = scheme.Join;
                                        eventType.ExtraDataScheme.ExtraDataList.Add(extra);
                                    }
                                }
                                else
                                    eventType.ExtraData = null;
                            }
                            else
                                eventType.ExtraData = null;

                            filteredEventTypes.Add(eventType);
                        }
                    }

                    // Replaces the list with only the accepted event types, in their original
                    // order.
                    EventsLists[k].EventTypes = filteredEventTypes;
                }

                #region "settings"
                // Keys that are null or empty are skipped, a null value is stored as empty, and a
                // repeated key keeps the last value.
                if (SettingsList.Count > 0)
                {
                    for (int i = 0; i < SettingsList.Count; i++)
                    {
                        var key = SettingsList[i].Key;
                        var value = SettingsList[i].Value;
                        if (key != null && key != "")
                        {
                            Settings[key] = value ?? "";
                        }
                    }
                }
                // The category prefix always ends up non-empty, using the built-in default when
                // the XML gives none.
                Settings.TryGetValue("ResourceCategoryPrefix", out string prefix);
                if (string.IsNullOrEmpty(prefix))
                {
                    Settings["ResourceCategoryPrefix"] = "MonitorEvent_Category_";
                }
                #endregion

            }
        }

        /// <summary>
        /// Returns an empty string for unknown keys instead of throwing.
        /// </summary>
        public string GetSetting(string key)
        {
            if (!Settings.ContainsKey(key))
                return "";

            return Settings[key];
        }
    }
}
