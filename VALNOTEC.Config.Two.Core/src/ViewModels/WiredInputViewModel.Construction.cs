/*
 * Sets up the panel's wired input screen. It keeps the memory map service, puts the input under
 * the devices-with-zones group, and creates the details and interlocking groups and each row. It
 * then runs InitializeGroups, AddActions and the partition subscription, in that order, after all
 * rows exist. Several rows start without the choices or visibility that depend on the panel, and
 * the zone number and response type combos get no items here.
 */
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Inputs;
using Application.Core.Factories;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WiredInputViewModel
    {
        /// <summary>
        /// Builds the rows empty; Initialize loads them from the input. The response type list is
        /// filled by Initialize, because it depends on the panel's wireless support.
        /// </summary>
        public WiredInputViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;

            // Unlike the transmitter input, this input is grouped with the other devices that have
            // zones, using the enum value cast to long and its description text.
            Group = new ModelGroup
            {
                GroupId = (long)GroupType.DevicesWithZones,
                GroupTitle = Functions.EnumDescriptionToString(GroupType.DevicesWithZones)
            };

            GeneralOptionsGroup = new GroupListItemModel { Text = Resource.Details };
            InterlockinGroup = new GroupListItemModel { Text = Resource.Interlocking };

            // The name row starts empty; only its label text is set.
            _name = new TextListItemModel(31)
            {
                Text = Resource.Name
            };

            // No ComboBoxItems are set here, so the row has no zone to choose until its items are
            // filled.
            _zoneNumber = new ComboBoxListItemModel
            {
                Text = Resource.ZoneNumber
            };

            // Shown only while the mode is TEOL.
            _zoneNumberTEOL = new ComboBoxListItemModel
            {
                Text = Resource.ZoneTEOLB,
                IsVisible = false
            };

            // Initialize appends TEOL when the panel supports it, so the list must stay mutable.
            _mode = new ComboBoxListItemModel
            {
                Text = Resource.Mode,
                ComboBoxItems = new List<object>
                {
                    InputMode.NO,
                    InputMode.NC,
                    InputMode.EOL_NO,
                    InputMode.EOL_NC,
                    InputMode.DEOL_NO,
                    InputMode.DEOL_NC
                }
            };

            _responseType = new ComboBoxListItemModel
            {
                Text = Resource.ResponseType
            };

            // Shown only while the response type is Locked.
            _isLocked = new CheckableListItemModel
            {
                Text = Resource.Locked,
                IsVisible = false
            };

            _isInterlocking = new CheckableListItemModel
            {
                Text = Resource.InputInterlocking
            };

            _isInterlockingAfterTimeForExit = new CheckableListItemModel
            {
                Text = Resource.InterlockingAfterTimeForExit
            };

            // Custom delays are counted in seconds; like the sensitivity below, the combo gets its
            // own new list of the factory's elements.
            _delay = new ComboBoxTimeItemModel(3)
            {
                Text = Resource.Delay,
                ComboBoxItems = TimeElementFactory.InputDelayElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.Seconds
            };

            // Custom sensitivities are in milliseconds, the same unit as on the transmitter input.
            _sensitivity = new ComboBoxTimeItemModel(6)
            {
                Text = Resource.Sensitivity,
                ComboBoxItems = TimeElementFactory.InputSensitivityElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.Miliseconds
            };

            // These two checkboxes start visible, unlike the TEOL zone and Locked rows.
            _isAlarmAfterTimeForExit = new CheckableListItemModel
            {
                Text = Resource.AlarmAfterTimeForExit
            };

            _isIgnoreDuringArming = new CheckableListItemModel
            {
                Text = Resource.IgnoreDuringArming
            };

            // Joins the general group in Initialize, and only on panels with chime support.
            _isChime = new CheckableListItemModel
            {
                Text = Resource.Chime
            };

            // A violation count from 1 to 15, the same range as on the transmitter input.
            _interlockingDisruptionsSlider = new SliderListItemModel
            {
                Text = Resource.NumberOfViolations,
                Min = 1,
                Max = 15
            };

            InitializeGroups();
            AddActions();
            // Partition changes are handled by PartitionsChanged; this subscription passes no
            // reference kind, so the messenger's default applies.
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
        }
    }
}
