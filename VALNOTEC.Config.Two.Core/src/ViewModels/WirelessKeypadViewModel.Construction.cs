using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.Domain.Inputs;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class WirelessKeypadViewModel : IGroupedModel
    {
        /// <summary>
        /// Builds the rows empty; Initialize loads them from the keypad. The single partition
        /// choices are filled when the partitions are refreshed.
        /// </summary>
        public WirelessKeypadViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;

            Group = new ModelGroup
            {
                GroupId = (long)GroupType.DevicesWithZones,
                GroupTitle = Functions.EnumDescriptionToString(GroupType.DevicesWithZones)
            };

            GeneralOptionsGroup = new GroupListItemModel { Text = Resource.Details };

            _name = new TextListItemModel(31)
            {
                Text = Resource.Name
            };

            _zoneNumber = new ComboBoxListItemModel
            {
                Text = Resource.ZoneNumber
            };

            // Initialize falls back to the first entry when the stored type is not offered, so
            // Locked is not first.
            _responseType = new ComboBoxListItemModel
            {
                Text = Resource.ResponseType,
                ComboBoxItems = new List<object>
                {
                    InputResponseType.Instant,
                    InputResponseType.Burglary24h,
                    InputResponseType.BurglarySilent24h,
                    InputResponseType.Tamper24h,
                    InputResponseType.Locked
                }
            };

            // Shown only while the response type is Locked.
            _isLocked = new CheckableListItemModel
            {
                Text = Resource.Locked,
                IsVisible = false
            };

            _partition = new ComboBoxListItemModel
            {
                Text = Resource.Partition
            };

            InitializeGroups();
            AddActions();
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
        }
    }
}
