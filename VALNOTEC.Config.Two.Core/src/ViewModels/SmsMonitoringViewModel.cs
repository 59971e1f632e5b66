/*
 * SMS monitoring screen: an event is checked from, and written back to, its SMS flag. The SMS
 * encryption key is read from the configuration's memory map on every new configuration and
 * written back when the device context is updated. The screen is visible only while the device has
 * an SMS monitoring channel.
 */
using System;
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
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmsMonitoringViewModel : MonitoringViewModelBase, IContextUpdater
    {
        private readonly IMemoryMapService _memoryMapService;
        public override string Title => Resource.SmsMonitoring;

        protected override Func<CpxMonitoringEventModel, bool> IsEventSelected
        {
            get { return e => e.IsSms; }
        }

        protected override Action<SetMonitoringEventModel> SetEvent
        {
            get
            {
                return e =>
                {
                    if (e.MonitoringEventModel is CpxMonitoringEventModel cpxMonitoringEventModel)
                    {
                        cpxMonitoringEventModel.IsSms = e.IsSelected;
                    }
                };
            }
        }

        protected override MonitoringType Type
        {
            get { return MonitoringType.Sms; }
        }

        public SmsMonitoringViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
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

            var tcpSettings = _memoryMapService.GetParam<CpxSmsEncryptionKey>(config);

            var key = tcpSettings.Value;

            // Example: a stored key equal to DefaultKey gives an empty EncryptionKeyValue and
            // Factory; any other stored value, including an empty one, is kept and shown as
            // Custom.
            EncryptionKeyValue = key == DefaultKey ? string.Empty : key;
            EncryptionKey.SelectedItem = key == DefaultKey ? Resource.Factory : Resource.Custom;

            Initializing = false;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();

            // Set after the base refresh; it decides whether search includes this screen.
            IsVisible = _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Sms);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            // An empty key maps back to DefaultKey, so a Factory choice is written as the factory
            // value.
            var key = EncryptionKeyValue == string.Empty ? DefaultKey : EncryptionKeyValue;
            _memoryMapService.SetParam<CpxSmsEncryptionKey>(device.Config, key);

            _logger.Info($"{this} updated context");
        }
    }
}
