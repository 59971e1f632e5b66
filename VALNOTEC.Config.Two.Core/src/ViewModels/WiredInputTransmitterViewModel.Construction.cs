/*
 * Sets up the transmitter's wired input screen. It keeps the memory map service, fixes the list
 * group to wired inputs, and creates the two groups and each row with its choices and ranges. It
 * then runs InitializeGroups, AddActions and the partition subscription, in that order. Every row
 * exists before those three calls, so placing the rows and attaching their handlers never meets an
 * unassigned field. Row values come later from Initialize.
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
    public partial class WiredInputTransmitterViewModel
    {
        /// <summary>
        /// Builds the rows empty; Initialize loads them from the input. The response type list
        /// starts with every choice, and ViewAppearing narrows it for arming inputs.
        /// </summary>
        public WiredInputTransmitterViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;

            // The group id is the enum value cast to long and the title is its description text,
            // so every wired input of a transmitter is listed under the same heading.
            Group = new ModelGroup
            {
                GroupId = (long)GroupType.WiredInput,
                GroupTitle = Functions.EnumDescriptionToString(GroupType.WiredInput)
            };

            GeneralOptionsGroup = new GroupListItemModel { Text = Resource.Common };
            InterlockinGroup = new GroupListItemModel { Text = Resource.Interlocking };

            // The combo is given the _unarmedResponseTypes list object itself rather than a copy.
            _responseType = new ComboBoxListItemModel
            {
                Text = Resource.ResponseType,
                ComboBoxItems = _unarmedResponseTypes
            };

            // Shown only while the input is locked.
            _isLocked = new CheckableListItemModel
            {
                Text = Resource.Locked,
                IsVisible = false
            };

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

            // Cast and ToList build a new list from the factory's elements, so this combo does not
            // share its item list; custom sensitivities are counted in milliseconds.
            _sensitivity = new ComboBoxTimeItemModel(6)
            {
                Text = Resource.Sensitivity,
                ComboBoxItems = TimeElementFactory.InputSensitivityElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.Miliseconds
            };

            _isInterlocking = new CheckableListItemModel
            {
                Text = Resource.InputInterlocking
            };

            // A violation count from 1 to 15.
            _interlockingDisruptionsSlider = new SliderListItemModel
            {
                Text = Resource.NumberOfViolations,
                Min = 1,
                Max = 15
            };

            // Custom interlocking periods are entered in minutes.
            _interlockingDuration = new ComboBoxTimeItemModel
            {
                Text = Resource.InterlockingPeriod,
                ComboBoxItems = TimeElementFactory.InterlockingPeriodElements.Cast<object>().ToList(),
                CustomValueType = TimeValue.TimeType.Minutes
            };

            InitializeGroups();
            AddActions();
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
        }
    }
}
