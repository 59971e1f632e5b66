/*
 * Builds the wireless output view model. It stores the memory map service and the current device's
 * support flags, joins the devices-with-zones group, and creates the details and emergency headers
 * and every row. Only the type row gets a fixed choice list. Output number, zone number and
 * duration start without choices. Then the groups are built, actions wired and partition changes
 * subscribed to.
 */
using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.Domain.Outputs;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WirelessOutputViewModel
    {
        /// <summary>
        /// Builds the rows empty; Initialize loads them from the output. Support and the zone flag
        /// are taken from the current device here, because InitializeGroups and Initialize read
        /// them. The duration list is filled by Initialize.
        /// </summary>
        public WirelessOutputViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;
            // Set before any row is created. The same Support object also decides below whether
            // the emergency buttons group is visible.
            Support = _context.CurrentContext.Properties.Support;
            _zonesAvailable = Support.WirelessSirenWithZones;

            Group = new ModelGroup
            {
                GroupId = (long)GroupType.DevicesWithZones,
                GroupTitle = Functions.EnumDescriptionToString(GroupType.DevicesWithZones)
            };

            GeneralOptionsGroup = new GroupListItemModel { Text = Resource.Details };
            EmergencyButtonsGroup = new GroupListItemModel { Text = Resource.EmergencyButtons };
            EmergencyButtonsGroupIsVisible = Support.EmergencyButtons;

            _name = new TextListItemModel(31)
            {
                Text = Resource.Name
            };

            _zoneNumber = new ComboBoxListItemModel
            {
                Text = Resource.ZoneNumber
            };

            // Output and zone numbers get no choices here, so both lists start empty.
            _outputNumber = new ComboBoxListItemModel
            {
                Text = Resource.OutputNumber
            };

            // A fixed list of remote functions, shown in this order with None first.
            _type = new ComboBoxListItemModel
            {
                Text = Resource.Type,
                ComboBoxItems = new List<object>
                {
                    OutputType.None,
                    OutputType.RemoteArm,
                    OutputType.RemoteDisarm,
                    OutputType.RemoteHome,
                    OutputType.RemotePanic,
                    OutputType.RemoteGate,
                    OutputType.RemoteExit,
                    OutputType.RemoteFire
                }
            };

            _duration = new ComboBoxTimeItemModel
            {
                Text = Resource.Duration,
                CustomValueType = TimeValue.TimeType.Second
            };

            // The three emergency button rows are created whether or not the device supports them.
            // Only the group's visibility, set from Support.EmergencyButtons above, changes.
            _isEmergencyButtonFire = new CheckableWithIconListItemModel
            {
                Text = Resource.EmergencyButtonFire
            };

            _isEmergencyButtonHelp = new CheckableWithIconListItemModel
            {
                Text = Resource.EmergencyButtonHelp
            };

            _isEmergencyButtonPanic = new CheckableWithIconListItemModel
            {
                Text = Resource.EmergencyButtonPanic
            };

            // Runs after every row and Support are set, so InitializeGroups and AddActions never
            // see a null row.
            InitializeGroups();
            AddActions();
            // Keeping the token in _subscriptionTokens holds the MvvmCross subscription alive for
            // PartitionsChanged.
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
        }
    }
}
