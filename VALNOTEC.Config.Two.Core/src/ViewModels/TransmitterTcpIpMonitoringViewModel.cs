using MvvmCross.Plugin.Messenger;
using Application.Core.Domain.MemoryMap.Params;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.DataContext;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Domain.MemoryMap;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class TransmitterTcpIpMonitoringViewModel : TransmitterMonitoringViewModelBase, IContextUpdater
    {
        public override string Title => Resource.TcpIpMonitoring;

        private string _noChannelsInfo;
        public string NoChannelsInfo
        {
            get => _noChannelsInfo;
            set => SetProperty(ref _noChannelsInfo, value);
        }

        /// <summary>
        /// The security section is shown only to non-installers, and only under the Coveo protocol.
        /// </summary>
        public bool IsSecurityVisible => !IsInstallerMode && _context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.ValnotecOsm;

        private readonly IMemoryMapService _memoryMapService;
        
        /// <summary>
        /// An event counts as selected if either Ethernet or GPRS is set. Because SetEvent writes
        /// both flags, an event with only Ethernet set is saved with both set after
        /// synchronization.
        /// </summary>
        protected override Func<TransmitterMonitoringEventModel, bool> IsEventSelected => e => e.IsEthernet || e.IsGprs;

        protected override Action<Models.SetMonitoringEventModel> SetEvent => e => 
        {
            if (e.MonitoringEventModel is TransmitterMonitoringEventModel monitoringEvent)
            {
                monitoringEvent.IsEthernet = e.IsSelected;
                monitoringEvent.IsGprs = e.IsSelected;
            }
        };

        protected override MonitoringType Type => MonitoringType.TcpIp;

        public TransmitterTcpIpMonitoringViewModel(IMemoryMapService memoryMapService, IDataContext context) : base(context)
        {
            _memoryMapService = memoryMapService;

            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
        }

        protected override void Initialize(NewConfigurationMessage message)
        {
            Initializing = true;

            base.Initialize(message);

            var config = _context.CurrentContext.Config;
            // The key is read only under Coveo. For other protocols, EncryptionKeyValue and the
            // combo keep whatever they held before.
            if (_context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.ValnotecOsm)
            {
                var encryptionKey = _memoryMapService.GetParam<TransmitterTcpEncryptionKey>(config).Value;
                EncryptionKeyValue = encryptionKey == DefaultKey ? string.Empty : encryptionKey;

                EncryptionKey.SelectedItem = encryptionKey == DefaultKey ? Resource.Factory : Resource.Custom;
            }

            Initializing = false;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            var supportedProperties = _context.CurrentContext.Properties.Support;
            var channelTypes = new List<ChannelType>();
            if (supportedProperties.Ethernet)
                channelTypes.Add(ChannelType.Ethernet);
            if (supportedProperties.Wifi)
                channelTypes.Add(ChannelType.Wifi);
            if (supportedProperties.CellularNetwork)
                channelTypes.Add(ChannelType.CellularNetwork);

            var connectionChannelsAvailable = channelTypes.Select(c => Functions.EnumDescriptionToString(c));
            // The "{1}" placeholder is replaced by the descriptions of the supported channel types
            // joined with ", ". For example, with Ethernet and Wifi supported, two descriptions
            // separated by a comma are inserted.
            NoChannelsInfo = (Resource.NoConnectionChannelsUsingTcpIp).Replace("{1}", string.Join(", ", connectionChannelsAvailable));

            // The TCP/IP screen appears when any Ethernet, GPRS or Wifi monitoring channel exists.
            IsVisible = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Ethernet || e.Type == ChannelType.CellularNetwork || e.Type == ChannelType.Wifi);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            // This mirrors Initialize: the key is written only under Coveo, so other protocols
            // leave the stored parameter untouched.
            if (_context.TransmitterObservableDevice.ProtocolType == MonitoringStationProtocolType.ValnotecOsm)
            {
                var encryptionKey = EncryptionKeyValue == string.Empty ? DefaultKey : EncryptionKeyValue;
                _memoryMapService.SetParam<TransmitterTcpEncryptionKey>(device.Config, encryptionKey);

                _logger.Info($"{this} updated context");
            }
        }
    }
}
