using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.Events;
using Application.Core.Domain.Monitor;
using Application.Core.Domain.Monitor.MonitorEvents;
using Application.Core.Domain.Monitor.XmlEventsSettings;
using Application.Core.Factories;
using Application.Core.Resources;
using Application.Core.Utils;
using NLog;

namespace Application.Core.Services.LogService
{
    /// <summary>
    /// Turns monitor events into log entries one at a time, keeping at most one unfinished
    /// multi-fragment event between calls. The held event and the Id counter belong to the
    /// instance, so one instance should read one stream in one direction until Reset.
    /// </summary>
    public class LogService : ILogService
    {
        /// <summary>
        /// Result of a definition lookup. Either field can be null: eventsList when the class has
        /// no list, eventType when no type matches.
        /// </summary>
        private class EventDef
        {
            public EventsList eventsList;
            public EventType eventType;

            public EventDef(EventsList eventsList, EventType eventType)
            {
                this.eventsList = eventsList;
                this.eventType = eventType;
            }
        }

        private XmlDeviceEvents _deviceEvents;
        private readonly IAssetsService _assetsService;
  
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private DeviceType _currentDeviceType;
        private DeviceSupportedProperties _support;
        /// <summary>
        /// Keyed by an event type's NamesSource value. Each function maps a detail number to a
        /// display name.
        /// </summary>
        private Dictionary<string, Func<int,string>> NamesSource;

        /// <summary>
        /// Next Id to hand out. Reset sets it to Int32.MaxValue/2 (1073741823), so the forward pass
        /// can count up and the backward pass count down without reaching either end of the int
        /// range.
        /// </summary>
        private int _eventNumber;
        private MonitorEventBase _lastMonitorEvent;
        private EventDef _lastEventDef;
        private EventNameParams _lastEventParams;
        /// <summary>
        /// Hash of the held fragment, empty when nothing is held. Only the backward pass compares
        /// against it.
        /// </summary>
        private string _lastEventHash = "";

        public LogService(IAssetsService assetsService)
        {
            this._deviceEvents = new XmlDeviceEvents();
            _assetsService = assetsService;
            NamesSource = new Dictionary<string, Func<int, string>>();
            _lastEventParams = null;
            _currentDeviceType = DeviceType.None;
        }

        /// <summary>
        /// Does nothing when this type is already loaded, so a repeated call keeps the held
        /// fragment and the Id counter. Switching type reloads the definitions and then resets.
        /// </summary>
        public void LoadEventsListForDevice(DeviceType deviceType)
        {
            if (deviceType != _currentDeviceType)
            {
                var deviceEventsXml = "";
                var blankDevice = DeviceFactory.GetBlankDevice(deviceType);
                _support = blankDevice.Properties.Support;
                // A failed asset read does not stop the switch. The definitions are then loaded
                // from an empty string.
                try
                {
                    deviceEventsXml = _assetsService.GetResourceTextAssets(blankDevice.Properties.EventsFileName);
                }
                catch (Exception)
                {
                }

                LoadEventsFromXml(deviceEventsXml, blankDevice);
                // The held fragment and Ids belong to the previous device's definitions, so they
                // are dropped after a switch.
                Reset();
            }
        }

        private void LoadEventsFromXml(string xml, IDevice device)
        {
            this._deviceEvents.Deserialize(xml, device);
            // The type is recorded only after Deserialize returns. If Deserialize throws, the next
            // call with the same type tries the load again.
            this._currentDeviceType = device.Type;
        }

        private void ClearNamesSource() {
            NamesSource = new Dictionary<string, Func<int,string>>();
        }
        public void SetNamesSource(string type, Func<int,string> source)
        {
            // Replaces any source already set under the same name.
            NamesSource[type] = source;
        }

        /// <summary>
        /// Looks up prefix + code. A missing key gives the code in brackets, or an empty string
        /// when the code is empty. With prefix "X_" and code "7", a missing "X_7" gives "[7]".
        /// </summary>
        private string GetResource(string prefix, string code)
        {
            string result = Resource.ResourceManager.GetString(prefix + code);
            if (result == null)
            {
                result = (code!="") ? "[" + code + "]" : code;
            }
            return result;
        }

        private string GetEventHash(EventNameParams eventParams)
        {
            return GetEventHash(eventParams.Class, eventParams.Type, eventParams.Number);
        }
        /// <summary>
        /// Class name, type and number joined by dots: type 3 and number 12 give
        /// "&lt;class&gt;.3.12". Two events match only when all three agree.
        /// </summary>
        private string GetEventHash(MonitorEventClass eventClass, byte eventType, byte eventNumber)
        {
            return eventClass + "." + eventType + "." + eventNumber;
        }

        /// <summary>
        /// Among the class's types with the same Type, picks the one with the largest Number not
        /// above the event number, so a type's Number is where its range starts. With entries at 0,
        /// 8 and 16, event number 10 picks 8.
        /// </summary>
        private EventDef GetEventDefinition(EventNameParams eventParams)
        {
            EventType eventType = null;
            EventsList eventsList = null;

            if (eventParams != null)
            {
                var eventClass = eventParams.Class;

                eventClass.ToString();

                if (_deviceEvents.EventClassIndex.ContainsKey(eventClass))
                {
                    var num = _deviceEvents.EventClassIndex[eventClass];
                    eventsList = new EventsList(_deviceEvents.EventsLists[num]);

                    var eventTypeList = _deviceEvents.EventsLists[num].EventTypes.FindAll(
                        type => type.Type == eventParams.Type
                                && (type.Number <= eventParams.Number));
                    if (eventTypeList.Count > 0)
                    {
                        // Among entries that share a Number, those whose Device does not name the
                        // current device type are dropped, unless that would empty the whole list.
                        // Entries with a unique Number are never dropped.
                        if (eventTypeList.Count > 1)
                        {
                            var currentType = Enum.GetName(typeof(DeviceType), _currentDeviceType);
                            var exceptEvents = eventTypeList
                                .GroupBy(et => et.Number)
                                .Where(g => g.Count() > 1)
                                .SelectMany(g => g.Where(et => (et.Device == null || !et.Device.Contains(currentType))));
                            if (exceptEvents.Count() < eventTypeList.Count)
                            {
                                eventTypeList = eventTypeList.Except(exceptEvents).ToList();
                            }
                            // The sort is stable, so entries left with equal Numbers keep their
                            // definition order and the first one wins.
                            eventTypeList = eventTypeList.OrderByDescending(x => x.Number).ToList();
                        }
                        eventType = eventTypeList[0];
                    }
                }

            }
            // Always returns an EventDef, never null. A missing class or type shows up as null
            // fields.
            return new EventDef(eventsList, eventType);
        }

        /// <summary>
        /// Drops any held fragment without emitting it. GetEventName(null) emits it first.
        /// </summary>
        public void Reset()
        {
            _lastMonitorEvent = null;
            _lastEventParams = null;
            _lastEventDef = null;
            _lastEventHash = "";
            _eventNumber = Int32.MaxValue/2;
        }

        /// <summary>
        /// A null event marks the end of a stream: the held fragment, if any, is emitted without an
        /// Id, and the state is reset.
        /// </summary>
        public ICollection<LogEvent> GetEventName(MonitorEventBase monitorEvent,
            EventsDirection direction = EventsDirection.Normal)
        {
            ICollection<LogEvent> result = new List<LogEvent>();
            if (monitorEvent!=null)
            {
                result = direction == EventsDirection.Normal
                    ? GetEventNameNormal(monitorEvent) : GetEventNameBackwards(monitorEvent);
            }
            else
            {
                if (_lastMonitorEvent != null)
                {
                    // A naming failure is swallowed here so the reset below always runs.
                    try
                    {
                        LogEvent lastEventName = GetSingleEventName(_lastEventParams, _lastEventDef, _lastMonitorEvent);
                        result.Add(lastEventName);
                    }
                    catch (Exception)
                    {
                    }
                }
                Reset();
            }
            return result;
        }

        /// <summary>
        /// Forward order. The first fragment is held and later ones are joined to it. It is emitted
        /// once the joined data contains a zero byte or an unrelated event arrives.
        /// </summary>
        private ICollection<LogEvent> GetEventNameNormal(MonitorEventBase monitorEvent)
        {
            List<LogEvent> result = new List<LogEvent>();

            EventDef eventDef = null;
            bool nextSupport = false;
            string eventHash = "";

            var eventParams = monitorEvent?.GetNameParams();
            if (eventParams != null)
            {
                eventDef = GetEventDefinition(eventParams);
                eventHash = GetEventHash(eventParams);

                if (eventDef != null && eventDef.eventType != null)
                {
                    // A negative NextFragmentIn marks a single-part event. Otherwise it is the
                    // Type the following fragment must carry.
                    nextSupport = eventDef.eventType.NextFragmentIn >= 0;
                }
                else
                {
                    return null;
                }

                bool emitLast = false;
                bool emitCurrent = false;
                bool holdCurrent = false;

                bool nullCharFound = false;

                if (nextSupport)
                {
                    if (_lastMonitorEvent!=null)
                    {
                        // Built from the held fragment's definition, which a join does not
                        // replace. Every later fragment must therefore carry that first
                        // NextFragmentIn Type, the same class and the same number. The byte cast
                        // wraps values above 255.
                        var expectedLastEventHash = GetEventHash(_lastEventParams.Class, (byte)_lastEventDef.eventType.NextFragmentIn, _lastEventParams.Number);
                        if (eventHash == expectedLastEventHash)
                        {
                            // The incoming fragment is consumed by the join and never emitted on
                            // its own. Without a zero byte yet, the held fragment stays held.
                            _lastEventParams.Join(eventParams);
                            GetNullTerminatedString(_lastEventParams.Data.VByteArray, out nullCharFound);
                            if (nullCharFound)
                            {
                                emitLast = true;
                            }
                        }
                        else
                        {
                            // An unrelated multi-part event ends the held one. The new one is
                            // emitted at once if it is already terminated, otherwise held.
                            emitLast = true;
                            GetNullTerminatedString(eventParams.Data.VByteArray, out nullCharFound);
                            if (nullCharFound)
                            {
                                emitCurrent = true;
                            }
                            else
                            {
                                holdCurrent = true;
                            }
                        }
                    }
                    else
                    {
                        GetNullTerminatedString(eventParams.Data.VByteArray, out nullCharFound);
                        if (nullCharFound)
                        {
                            emitCurrent = true;
                        }
                        else
                        {
                            holdCurrent = true;
                        }
                    }
                }
                else
                {
                    // A single-part event flushes the held fragment first, so output stays in
                    // arrival order.
                    if (_lastMonitorEvent != null)
                    {
                        emitLast = true;
                    }
                    emitCurrent = true;
                }

                // The held event is emitted and cleared before the current one is stored. Swapping
                // these blocks would wipe a newly held fragment.
                if (emitLast)
                {
                    LogEvent lastEventName = GetSingleEventName(_lastEventParams, _lastEventDef, _lastMonitorEvent);
                    // Ids rise by one per emitted entry in the forward pass.
                    lastEventName.Id = _eventNumber++;
                    result.Add(lastEventName);
                    _lastEventHash = "";
                    _lastMonitorEvent = null;
                    _lastEventParams = null;
                    _lastEventDef = null;
                }
                if (emitCurrent)
                {
                    LogEvent eventName = GetSingleEventName(eventParams, eventDef, monitorEvent);
                    eventName.Id = _eventNumber++;
                    result.Add(eventName);
                }
                if (holdCurrent)
                {
                    _lastEventHash = eventHash;
                    _lastMonitorEvent = monitorEvent;
                    _lastEventParams = eventParams;
                    _lastEventDef = eventDef;
                }
            }

            return result;
        }

        /// <summary>
        /// Backward order: fragments arrive newest first, so the last fragment is held and earlier
        /// ones are joined in front of it.
        /// </summary>
        private ICollection<LogEvent> GetEventNameBackwards(MonitorEventBase monitorEvent)
        {
            List<LogEvent> result = new List<LogEvent>();

            var eventParams = monitorEvent?.GetNameParams();
            if (eventParams != null)
            {
                EventDef eventDef = null;
                bool nextSupport = false;
                string eventHash = "";

                eventDef = GetEventDefinition(eventParams);
                eventHash = GetEventHash(eventParams);

                if (eventDef != null && eventDef.eventType != null)
                {
                    nextSupport = eventDef.eventType.NextFragmentIn >= 0;
                }
                else
                {
                    return null;
                }

                bool emitLast = false;
                bool holdCurrent = false;
                bool emitCurrent = false;

                bool nullCharFound = false;

                if (nextSupport)
                {
                    if (_lastMonitorEvent != null)
                    {
                        // The held fragment follows this one when its hash equals this event's
                        // class, its own NextFragmentIn Type and its number. _lastEventHash is not
                        // updated on join, so each earlier fragment must point at the same held
                        // Type.
                        var expectedLastEventHash = GetEventHash(eventParams.Class, (byte)eventDef.eventType.NextFragmentIn, eventParams.Number);
                        if (_lastEventHash == expectedLastEventHash)
                        {
                            // A zero byte in an earlier fragment means it ends a different
                            // message. The held one is emitted and this one starts a new chain.
                            GetNullTerminatedString(eventParams.Data.VByteArray, out nullCharFound);
                            if (nullCharFound)
                            {
                                emitLast = true; holdCurrent = true;
                            }
                            else
                            {
                                _lastEventParams.Join(eventParams, EventsDirection.Reversed);
                            }
                        }
                        else
                        {
                            emitLast = true; holdCurrent = true;
                        }
                    }
                    else
                    {
                        // A first fragment is held even if already terminated. It is emitted when
                        // an unrelated event arrives or on the null flush.
                        holdCurrent = true;
                    }
                }
                else
                {
                    // A single-part event flushes the held fragment and is emitted right after it.
                    emitLast = true;
                    emitCurrent = true;
                }

                if (emitLast)
                {
                    if (_lastMonitorEvent != null)
                    {
                        LogEvent lastEventName = GetSingleEventName(_lastEventParams, _lastEventDef, _lastMonitorEvent);
                        // Ids fall in the backward pass, so entries still sort oldest first by Id.
                        lastEventName.Id = _eventNumber--;
                        result.Add(lastEventName);
                    }
                    // Cleared even when nothing was held, and before holdCurrent stores the new
                    // fragment below.
                    _lastEventHash = "";
                    _lastMonitorEvent = null;
                    _lastEventParams = null;
                    _lastEventDef = null;
                }
                if (emitCurrent)
                {
                    LogEvent eventName = GetSingleEventName(eventParams, eventDef, monitorEvent);
                    eventName.Id = _eventNumber--;
                    result.Add(eventName);
                }
                if (holdCurrent)
                {
                    _lastEventHash = eventHash;
                    _lastMonitorEvent = monitorEvent;
                    _lastEventParams = eventParams;
                    _lastEventDef = eventDef;
                }
            }

            return result;
        }

        /// <summary>
        /// Returns null, with a warning, only when the class has no events list. A known class
        /// without a usable type gets "&lt;class&gt; [type,number]".
        /// </summary>
        private LogEvent GetSingleEventName(EventNameParams eventParams, EventDef eventDef, MonitorEventBase monitorEvent)
        {
            var dateTime = eventParams.DateTime;
            var eventClass = eventParams.Class;
            var eventType = eventParams.Type;
            var eventNumber = eventParams.Number;
            var data = eventParams.Data;

            string classString = eventClass.ToString();

            // The class label is the resource under ResourceCategoryPrefix + class name, or the
            // enum name when that resource is missing or empty.
            string classResourcePrefix = _deviceEvents.Settings["ResourceCategoryPrefix"] + classString;
            string classResourceString = Resource.ResourceManager.GetString(classResourcePrefix);
            if (!string.IsNullOrEmpty(classResourceString))
            {
                classString = classResourceString;
            }

            string eventName = null;
            string eventCodeExtra = null;
            bool codeNotInResources = true;

            string eventPrefix = "";

            string eventDetailCode = null;
            string eventDetailCode2 = null;
            string eventDetailResKey = null;
            string eventDetailResKey2 = null;
            string eventDetailRealCode = "";
            string detailPattern = " {1}";

            var currEventType = eventDef.eventType;
            var currEventList = eventDef.eventsList;

            if ((currEventList != null) && (currEventType != null) && currEventList.Enabled)
            {
                // ?? binds looser than +, so the default prefix is the whole
                // "MonitorEvent<class>_" string.
                eventPrefix = currEventList.ResourcePrefix ?? "MonitorEvent" + classString + "_";
                if (currEventList.DetailPattern != null)
                {
                    detailPattern = currEventList.DetailPattern;
                }
                // The code part of resource keys: the type's Code string or its numeric Type.
                eventDetailRealCode = currEventList.UseEventTypeCode ? currEventType.Code : currEventType.Type.ToString();

                // Shifts the event number into the numbering of the detail list and name sources:
                // with offset -1, event 5 looks up detail 4.
                int detailNum = eventNumber + currEventType.DetailListOffset;
                string eventDetailsPrefix = currEventType.UseEventDetails ?? "Detail";

                // Detail lookup runs only for types that have details or span more than one event
                // number.
                if (currEventType.EventDetails.Count > 0 || currEventType.EventCount > 1)
                {
                    var eventDetail = currEventType.EventDetails.Find(x => x.Number == detailNum);
                    if (eventDetail != null)
                    {
                        if (!string.IsNullOrEmpty(eventDetail.ResKey))
                        {
                            eventName = Resource.ResourceManager.GetString(eventDetail.ResKey);
                            codeNotInResources = false;
                        }
                        else
                        {
                            eventDetailCode = eventDetail.Code;
                            // With type code "12", prefix "Detail" and code "3", the keys are
                            // eventPrefix + "12__Detail__3" and eventPrefix + "_Detail__3". The
                            // second one, when found, replaces the detail code text below.
                            eventDetailResKey = eventDetailRealCode + "__" + eventDetailsPrefix + "__" + eventDetailCode;
                            eventDetailResKey2 = "_" + eventDetailsPrefix + "__" + eventDetailCode;
                        }
                        eventDetailCode2 = eventDetail.Code2;
                    }
                    else
                    {
                        // Without a matching detail, the shared key uses the raw detail number.
                        eventDetailResKey2 = "_" + eventDetailsPrefix + "__" + detailNum;
                    }
                }

                if (eventName == null && eventDetailCode == null)
                {
                    // A1D8 conversion applies only when the device supports it and uses the number
                    // relative to StartingIndex. Otherwise the raw event number is shown.
                    int displayNum = eventNumber - currEventType.StartingIndex;
                    var detailTransform = currEventType.DetailTransform;
                    if (detailTransform == "A1D8" && !_support.A1D8LineNumbers)
                    {
                        detailTransform = null;
                    }
                    if (detailTransform == "A1D8")
                    {
                        eventDetailCode = Converters.ToA1A8Standard((short)displayNum);
                    }
                    else
                    {
                        eventDetailCode = eventNumber.ToString();
                    }
                    eventDetailResKey = eventDetailRealCode + "__" + eventDetailsPrefix + "__" + eventDetailCode;
                }

                if (eventName == null)
                {
                    if (eventDetailResKey != null)
                    {
                        eventName = Resource.ResourceManager.GetString(eventPrefix + eventDetailResKey);
                        if (eventName != null)
                        {
                            // A found name that still contains {1} keeps codeNotInResources true,
                            // so the detail code is filled in below.
                            codeNotInResources = eventName.Contains("{1}");
                        }
                    }
                }

                if (eventDetailResKey2 != null)
                {
                    string eventDetailResKey2Full = eventPrefix + eventDetailResKey2;
                    string eventDetail2 = Resource.ResourceManager.GetString(
                        eventDetailResKey2Full);
                    if (eventDetail2 == null)
                    {
                        // Devices with tamper inputs fall back to a "__TMP" variant of the same
                        // key.
                        if (_support.TamperInput)
                        {
                            eventDetail2 = Resource.ResourceManager.GetString(
                                eventDetailResKey2Full + "__TMP");
                        }
                    }
                    if (eventDetail2 != null)
                    {
                        eventDetailCode = eventDetail2;
                    }
                }

                if (eventName == null)
                {
                    // An empty type code makes the detail code name the event itself, with nothing
                    // appended.
                    if (eventDetailRealCode == "")
                    {
                        eventDetailRealCode = eventDetailCode;
                        codeNotInResources = false;
                    }

                    eventName = GetResource(eventPrefix, eventDetailRealCode);
                }

                if (eventName != null)
                {
                    if (codeNotInResources)
                    {
                        if ((currEventType.EventCount > 1) || (currEventType.EventDetails.Count > 0))
                        {
                            // A registered name is appended after "__": code "5" with name "Hall"
                            // becomes "5__Hall".
                            if (currEventType.NamesSource != null && NamesSource.ContainsKey(currEventType.NamesSource))
                            {
                                var nameSrc = NamesSource[currEventType.NamesSource](detailNum);
                                if (nameSrc != null && nameSrc != "")
                                {
                                    eventDetailCode = eventDetailCode + "__" + nameSrc;
                                }
                            }
                            // A name without {1} gets DetailPattern appended (default " {1}"), so
                            // "Zone" and code "5" give "Zone 5". {2} is filled only when the
                            // detail has Code2.
                            if (!eventName.Contains("{1}") && eventDetailCode != "")
                            {
                                eventName += detailPattern;
                            }
                            eventName = eventName.Replace("{1}", eventDetailCode);
                            if (eventDetailCode2 != null)
                            {
                                eventName = eventName.Replace("{2}", eventDetailCode2);
                            }
                        }
                    }

                    eventCodeExtra = eventName;

                    // Extra text is appended only when at least one scheme item reads a value;
                    // codeFound turns false at the first such item.
                    if (currEventType.ExtraData != null && data != null)
                    {
                        var extraText = currEventType.ExtraDataScheme.Pattern;

                        Dictionary<int, string> results = new Dictionary<int, string>();

                        var codeFound = true;
                        for (int i = 0; i < currEventType.ExtraDataScheme.ExtraDataList.Count; i++)
                        {
                            string itemText = "#" + i;

                            var extraData = currEventType.ExtraDataScheme.ExtraDataList[i];
                            int valueNum = 0;

                            string value = "";
                            bool useNumberAsResultString = true;

                            switch (extraData.Type)
                            {
                                case EventDataType.Integer:
                                    valueNum = (int)data.VInteger;
                                    value = valueNum.ToString();
                                    useNumberAsResultString = false;
                                    break;
                                case EventDataType.String:
                                    value = data.VString;
                                    useNumberAsResultString = false;
                                    break;
                                case EventDataType.ByteArray:
                                    var index = extraData.Offset;
                                    // An Offset outside the byte array leaves the item without a
                                    // value.
                                    if (index >= 0 && data.VByteArray != null && index < data.VByteArray.Length)
                                    {
                                        valueNum = data.VByteArray[index];
                                        value = valueNum.ToString();
                                        useNumberAsResultString = false;
                                    }
                                    break;
                                default:
                                    break;
                            }

                            itemText = value;

                            if (useNumberAsResultString == false)
                            {
                                codeFound = false;

                                var details = currEventType.ExtraDataScheme.ExtraDataList[i].EventDetails;

                                var transformValue = true;

                                // With Flags set, the value is a bit mask: each detail whose
                                // Number shares a bit adds its label, joined by Join. Value 5
                                // against details 1, 2 and 4 gives the labels for 1 and 4. When no
                                // bit matches, the value becomes 0 and is looked up below as an
                                // exact detail.
                                if (extraData.Flags > 0) {
                                    var flaggedValues = new List<string>();
                                        for (int j = 0; j < details.Count; j++)
                                    {
                                        if ((details[j].Number & valueNum) > 0)
                                        {
                                            transformValue = false;
                                            flaggedValues.Add(GetResource(eventPrefix+"_" + extraData.UseEventDetails + "__",
                                                    details[j].Code));
                                        }
                                    }
                                    itemText = string.Join(extraData.Join, flaggedValues.ToArray());
                                    if (transformValue == true)
                                    {
                                        valueNum = 0;
                                    }
                                }

                                if (transformValue)
                                {
                                    // An exact match on Number replaces the text with the detail's
                                    // localized label.
                                    EventDetail eventDetail = details.Find(
                                        x => x.Number == valueNum);
                                    if (eventDetail != null)
                                    {
                                        itemText = GetResource(eventPrefix+"_" + extraData.UseEventDetails + "__",
                                            eventDetail.Code);
                                    }
                                }

                                if (extraData.NamesSource != null)
                                {
                                    string nameSrc = null;

                                    switch (extraData.NamesSource)
                                    {
                                        case "Users":
                                            // User 0 shows as the administrator. Other values
                                            // below 250 show a user label, A1D8-converted when the
                                            // device supports it. 250 and above keep the text
                                            // built so far.
                                            if (valueNum == 0)
                                            {
                                                nameSrc = Resource.Admin;
                                            }
                                            else
                                            {
                                                if (valueNum < 250)
                                                {
                                                    var detailTransform = currEventType.DetailTransform;
                                                    if (detailTransform == "A1D8" && !_support.A1D8UserIds)
                                                    {
                                                        detailTransform = null;
                                                    }
                                                    if (detailTransform == "A1D8")
                                                    {
                                                        eventDetailCode = Converters.ToA1A8Standard((short)valueNum);
                                                    }
                                                    else
                                                    {
                                                        eventDetailCode = valueNum.ToString();
                                                    }
                                                    nameSrc = Resource.User + " " + eventDetailCode;

                                                }
                                            }

                                            break;
                                        case "WirelessSQ":
                                            nameSrc = string.Format(Resource.WirelessEventSQTemplate, Functions.ValueToPercentString(valueNum,false));
                                            break;
                                    }

                                if (!string.IsNullOrEmpty(nameSrc))
                                    {
                                        itemText = nameSrc;
                                    }
                                }
                                // Empty item text is left out, so its placeholder is stripped
                                // below.
                                if (!string.IsNullOrEmpty(itemText))
                                {
                                    results[i] = itemText;
                                }
                            }
                        }

                        if (!codeFound)
                        {
                            string trimmedExtraText;
                            if (currEventType.ExtraDataScheme.Join == null)
                            {
                                // Without Join, each {i} in Pattern takes item i's text.
                                for (int i = 0; i < currEventType.ExtraDataScheme.ExtraDataList.Count; i++)
                                {
                                    if (results.ContainsKey(i))
                                        extraText = extraText.Replace("{"+i+"}", results[i]);

                                }
                            }
                            else
                            {
                                // With Join, all item texts go into {0} joined by Join. Pattern
                                // may then hold no other unescaped format item, or string.Format
                                // throws.
                                extraText = string.Format(extraText,
                                    string.Join(currEventType.ExtraDataScheme.Join, results.Values.ToList()));
                                for (int i = 0; i < 10; i++)
                                {
                                    extraText = extraText.Replace("{"+i+"}", "");
                                }
                            }

                            trimmedExtraText = extraText;
                            // Any placeholder still unfilled is removed before the text is
                            // appended.
                            for (int i = 0; i < 9; i++) {
                                trimmedExtraText = trimmedExtraText.Replace("{" + i + "}", "");
                            }

                            // The name is {0} and the extra text {1}. The default puts them side
                            // by side with no separator.
                            eventCodeExtra = string.Format(currEventType.ExtraDataPattern??"{0}{1}", eventCodeExtra,
                                trimmedExtraText);
                        }
                    }
                }
            }

            if (eventCodeExtra == null)
            {
                if (currEventList != null)
                {
                    // Type 3 and number 12 give "<class> [3,12]".
                    eventCodeExtra = classString + " [" + eventType + "," + eventNumber + "]";
                }
                else
                {
                    _logger.Warn("unknown event [class=" + (int)eventClass + ", id=" + eventType + ", num=" + eventNumber + "]");
                    return null;
                }
            }

            // The caller sets Id.
            return new LogEvent(dateTime, monitorEvent)
            {
                Text = eventCodeExtra,
                ShowOnLog = monitorEvent.ShowOnLog,
                SaveToFile = monitorEvent.SaveToFile,
                EventClass = eventClass,
                ImageResourceName = monitorEvent.ImageResourceName,
                ImageColor = monitorEvent.ImageColor,
        };
        }

        public static byte[] StrToByteArray(string str)
        {
            return new UTF8Encoding().GetBytes(str);
        }

        /// <summary>
        /// Callers use only the flag telling whether the array holds a zero byte. The array must
        /// not be null. The text is the bytes before the first zero, or their hex digits if
        /// decoding throws.
        /// </summary>
        private string GetNullTerminatedString(byte[] input, out bool nullCharFound)
        {
            nullCharFound = false;
            int i = 0;
            for (; i < input.Length; i++)
            {
                if (input[i] == 0)
                {
                    nullCharFound = true;
                    break;
                }
            }

            var result = "";

            try
            {
                result = Encoding.UTF8.GetString(input,0,i);
            }catch 
            {
                result = BitConverter.ToString(input, 0, i).Replace("-", "");
            }


            return result;

        }

        /// <summary>
        /// True only for a fixed set: 4, 5 and 28 to 31 when toOutput, otherwise 0, 1, 12, 13, 26,
        /// 27 and 40 to 47.
        /// </summary>
        public static bool EventRelated(byte number, bool toOutput)
        {
            if (toOutput)
            {
                if (((number == 4) || (number == 5)) || (number >= 0x1c) && (number <= 0x1f))
                {
                    return true;
                }
            }
            else if (((number == 0)
                      || (number == 1))
                     || ((((number == 12) || (number == 13)) || ((number == 0x1a) || (number == 0x1b)))
                         || (((number == 40)
                              || (number == 0x29))
                             || ((((number == 0x2a) || (number == 0x2b)) || ((number == 0x2c) || (number == 0x2d)))
                                 || ((number == 0x2e) || (number == 0x2f))))))
            {
                return true;
            }
            return false;
        }
        public DeviceType GetDeviceType()
        {
            return _currentDeviceType;
        }

        /// <summary>
        /// Null when the key has no resource.
        /// </summary>
        public string GetString(string code)
        {
            return Resource.ResourceManager.GetString(code);
        }

        public static string DatePrefix(DateTime dt)
        {
            // Two fractional-second digits and a trailing tab. The ':' is the current culture's
            // time separator.
            return dt.ToString("yyyy-MM-dd HH:mm:ss.ff\t");
        }

        public static string DatePrefix()
        {
            // Uses UTC, not local time.
            return DatePrefix(DateTime.UtcNow);
        }
    }
}
