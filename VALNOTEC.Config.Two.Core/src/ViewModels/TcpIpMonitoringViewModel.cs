/*
 * TCP/IP monitoring screen: an event counts as selected when any of its Ethernet, Wi-Fi or GPRS
 * flags is set, and saving sets all three to the checkbox state. The TCP encryption key is loaded
 * and saved the same way as the SMS key. Each appearance rebuilds the no-channels hint from the
 * channel types the device supports and shows the screen only if a monitoring channel of one of
 * these types exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.Domain.Users;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using Application.Core.DataContext;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class TcpIpMonitoringViewModel : MonitoringViewModelBase, IContextUpdater
    {
        private string _noChannelsInfo;
        private readonly IMemoryMapService _memoryMapService;

        public override string Title => Resource.TcpIpMonitoring;

        public string NoChannelsInfo { get => _noChannelsInfo; set => SetProperty(ref _noChannelsInfo, value); }

        protected override Func<CpxMonitoringEventModel, bool> IsEventSelected
        {
            // Example: an event with only IsGprs set shows as checked.
            get { return e => e.IsEthernet || e.IsWifi || e.IsGprs; }
        }


        protected override Action<SetMonitoringEventModel> SetEvent
        {
            get
            {
                // All three flags get the same value, so saving a checked event that had only GPRS
                // also turns on Ethernet and Wi-Fi.
                return e =>
                {
                    if (e.MonitoringEventModel is CpxMonitoringEventModel cpxMonitoringEventModel)
                    {
                        cpxMonitoringEventModel.IsEthernet = e.IsSelected;
                        cpxMonitoringEventModel.IsGprs = e.IsSelected;
                        cpxMonitoringEventModel.IsWifi = e.IsSelected;
                    }
                };
            }
        }


        protected override MonitoringType Type
        {
            get { return MonitoringType.TcpIp; }
        }

        public TcpIpMonitoringViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;
            // Each new configuration rebuilds the events and reloads the key.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));

        }

        protected override void Initialize(NewConfigurationMessage message)
        {
            // Stays set across the base rebuild and the key selection, so setting SelectedItem
            // never opens the key dialog.
            Initializing = true;
            base.Initialize(message);

            var config = _context.CurrentContext.Config;

            //TCP/IP channel settings

            var tcpSettings = _memoryMapService.GetParam<CpxTcpEncryptionKey>(config);
            var key = tcpSettings.Value;

            // Example: a stored key equal to DefaultKey gives an empty EncryptionKeyValue and
            // Factory; any other stored value is kept and shown as Custom.
            EncryptionKeyValue = key == DefaultKey ? string.Empty : key;
            EncryptionKey.SelectedItem = key == DefaultKey ? Resource.Factory : Resource.Custom;

            Initializing = false;

        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            var support = _context.CurrentContext.Properties.Support;
            // Collects the supported channel types in a fixed order: Ethernet, then Wi-Fi, then
            // GPRS for cellular support.
            var channels = new List<ChannelType>();

            if (support.Ethernet)
            {
                channels.Add(ChannelType.Ethernet);
            }
            if (support.Wifi)
            {
                channels.Add(ChannelType.Wifi);
            }
            if (support.CellularNetwork)
            {
                channels.Add(ChannelType.CellularNetwork);
            }

            var result = channels.Select(c => c.EnumDescriptionToString());

            // Only the {1} placeholder is replaced. Example: with Ethernet and cellular support it
            // becomes the two channel descriptions joined by a comma and a space; with no support
            // it becomes an empty string.
            NoChannelsInfo = Resource.NoConnectionChannelsUsingTcpIp.Replace("{1}", string.Join(", ", result));

            // Visibility depends on the configured monitoring channels, not on the supported types
            // listed above.
            IsVisible = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Ethernet || e.Type == ChannelType.CellularNetwork || e.Type == ChannelType.Wifi);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            // An empty key maps back to DefaultKey, so a Factory choice is written as the factory
            // value.
            var key = EncryptionKeyValue == string.Empty ? DefaultKey : EncryptionKeyValue;
            _memoryMapService.SetParam<CpxTcpEncryptionKey>(device.Config, key);

            _logger.Info($"{this} updated context");
        }
    }
}
