using MvvmCross.Plugin.Messenger;
using Application.Core.Domain.MemoryMap.Params;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Resources;
using Application.Core.Services;
using System;
using Application.Core.DataContext;
using System.Linq;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.Models.MonitoringEvent;
using Application.Core.Domain.MemoryMap;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class TransmitterSmsMonitoringViewModel : TransmitterMonitoringViewModelBase, IContextUpdater
    {
        public override string Title => Resource.SmsMonitoring;

        private readonly IMemoryMapService _memoryMapService;

        /// <summary>
        /// SMS selection depends only on the event's SMS flag.
        /// </summary>
        protected override Func<TransmitterMonitoringEventModel, bool> IsEventSelected => e => e.IsSms;

        protected override Action<Models.SetMonitoringEventModel> SetEvent => e =>
        {
            if (e.MonitoringEventModel is TransmitterMonitoringEventModel monitoringEvent)
                monitoringEvent.IsSms = e.IsSelected;
        };

        protected override MonitoringType Type => MonitoringType.Sms;
        
        public TransmitterSmsMonitoringViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context)
        {
            _memoryMapService = memoryMapService;

            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize, MvxReference.Strong));
        }

        protected override void Initialize(NewConfigurationMessage message)
        {
            Initializing = true;

            base.Initialize(message);

            var config = _context.CurrentContext.Config;

            var encryptionKey = _memoryMapService.GetParam<TransmitterSmsEncryptionKey>(config).Value;
            // A stored key equal to DefaultKey loads as Factory with an empty value. UpdateContext
            // maps empty back to DefaultKey, so an untouched factory key is written back
            // unchanged.
            EncryptionKeyValue = encryptionKey == DefaultKey ? string.Empty : encryptionKey;

            EncryptionKey.SelectedItem = encryptionKey == DefaultKey ? Resource.Factory : Resource.Custom;

            Initializing = false;
        }

        public override void ViewAppearing()
        {
            base.ViewAppearing();
            // The SMS screen appears only for the Coveo protocol and only when at least one SMS
            // monitoring channel is configured.
            IsVisible = _context.ObservableDevice.ProtocolType == MonitoringStationProtocolType.ValnotecOsm &&
                        _context.ObservableDevice.MonitoringChannels.Any(e => e.Type == ChannelType.Sms);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            // Factory maps to an empty value and is written as DefaultKey. Any other value is
            // written as entered.
            var encryptionKey = EncryptionKeyValue == string.Empty ? DefaultKey : EncryptionKeyValue;
            _memoryMapService.SetParam<TransmitterSmsEncryptionKey>(device.Config, encryptionKey);

            _logger.Info($"{this} updated context");
        }
    }
}
