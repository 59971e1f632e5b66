/*
 * Builds the wireless input view model for zone devices. It stores the memory map service, joins
 * the devices-with-zones group, and creates the details and interlocking headers and every row.
 * Most rows start without values or choices. The mode row holds a single fixed choice, the
 * response type row lists the whole enum, and the delay row takes its choices from the input delay
 * elements. Then the groups are built, actions wired and partition changes subscribed to.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Inputs;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WirelessInputViewModel : IGroupedModel
    {
        /// <summary>
        /// Builds the rows empty; Initialize loads them from the input. The response type list
        /// holds every InputResponseType by value, so the locked pseudo type -1 comes first.
        /// </summary>
        public WirelessInputViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;

            // The group id is the numeric value of DevicesWithZones, the same group the wireless
            // keypad and wireless output views join.
            Group = new ModelGroup
            {
                GroupId = (long)GroupType.DevicesWithZones,
                GroupTitle = Functions.EnumDescriptionToString(GroupType.DevicesWithZones)
            };

            GeneralOptionsGroup = new GroupListItemModel { Text = Resource.Details };
            InterlockinGroup = new GroupListItemModel { Text = Resource.Interlocking };

            // Initialize puts the device name into Text.
            _type = new LabelListItemModel
            {
                Header = Resource.Type
            };

            _name = new TextListItemModel(31)
            {
                Text = Resource.Name
            };

            // Zone numbers get no choices here, so the list starts empty.
            _zoneNumber = new ComboBoxListItemModel
            {
                Text = Resource.ZoneNumber
            };

            // Wireless zones have the single wireless mode; the row is not shown.
            _mode = new ComboBoxListItemModel
            {
                Text = Resource.Mode,
                ComboBoxItems = new List<object> { InputMode.Wireless }
            };

            // Each enum value is cast to int and sorted by that number before being boxed as
            // object. The list therefore follows numeric order rather than declaration order, and
            // a newly added value lands where its number puts it.
            _responseType = new ComboBoxListItemModel
            {
                Text = Resource.ResponseType,
                ComboBoxItems = Enum.GetValues(typeof(InputResponseType)).Cast<int>().OrderBy(e => e)
                    .Cast<InputResponseType>().Cast<object>().ToList()
            };

            // Shown only while the response type is the locked pseudo type.
            _isLocked = new CheckableListItemModel
            {
                Text = Resource.Locked,
                IsVisible = false
            };

            _isInterlocking = new CheckableListItemModel
            {
                Text = Resource.InputInterlocking
            };

            // Limits of 1 to 15 keep the number of violations from being set to zero or above 15
            // through this row.
            _interlockingDisruptionsSlider = new SliderListItemModel
            {
                Text = Resource.NumberOfViolations,
                Min = 1,
                Max = 15
            };

            _isInterlockingAfterTimeForExit = new CheckableListItemModel
            {
                Text = Resource.InterlockingAfterTimeForExit
            };

            // The choices are a new list built from TimeElementFactory.InputDelayElements, so
            // adding or removing entries on this row leaves the factory's collection untouched.
            _delay = new ComboBoxTimeItemModel(3)
            {
                Text = Resource.Delay,
                ComboBoxItems = TimeElementFactory.InputDelayElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.Seconds
            };

            // The chime and LED rows join the general group in Initialize, and only when the panel
            // supports them.
            _isAlarmUsingLED = new CheckableListItemModel
            {
                Text = Resource.SignalAlarmWithLED
            };

            _externalWiredDetector = new CheckableListItemModel
            {
                Text = Resource.ExternalWiredDetector
            };

            _veryFrequentAlarms = new CheckableListItemModel
            {
                Text = Resource.VeryFrequentAlarms
            };

            _isAlarmAfterTimeForExit = new CheckableListItemModel
            {
                Text = Resource.AlarmAfterTimeForExit
            };

            _isIgnoreDuringArming = new CheckableListItemModel
            {
                Text = Resource.IgnoreDuringArming
            };

            _isChime = new CheckableListItemModel
            {
                Text = Resource.Chime
            };

            // Called after all rows exist, so InitializeGroups and AddActions see every row field
            // already assigned.
            InitializeGroups();
            AddActions();
            // The token is stored because MvvmCross messenger subscriptions end once their token
            // is no longer referenced.
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
        }
    }
}
