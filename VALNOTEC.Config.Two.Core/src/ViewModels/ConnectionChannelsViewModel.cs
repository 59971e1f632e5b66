/*
 * Writes a device's communication-channel order into its configuration by mapping each channel
 * type to its own priority byte parameter. When the current context supports channel priorities,
 * each selected channel gets its priority, and every other type in AllChannelTypes is set to zero;
 * otherwise ClearUnusedChannelsFromMap handles the device. Afterwards a summary refresh is
 * published, and the device's channel list is rebuilt from clones of the observable device's
 * monitoring channels.
 */
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Monitoring;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using System.Collections.ObjectModel;
using System.Linq;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class ConnectionChannelsViewModel : ConnectionChannelsBaseViewModel
    {
        public ConnectionChannelsViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context, memoryMapService) { }

        /// <summary>
        /// Each of the four channel types has its own priority parameter; any other type leaves the
        /// result null.
        /// </summary>
        protected override ByteParam GetChannelParam(Application.Core.Domain.MemoryMap.Config config, ChannelType type)
        {
            ByteParam param = null;

            switch (type)
            {
                case ChannelType.CellularNetwork:
                    param = _memoryMapService.GetParam<CpxCellularNetworkPriority>(config);
                    break;
                case ChannelType.Ethernet:
                    param = _memoryMapService.GetParam<CpxEthernetPriority>(config);
                    break;
                case ChannelType.Sms:
                    param = _memoryMapService.GetParam<CpxSmsPriority>(config);
                    break;
                case ChannelType.Wifi:
                    param = _memoryMapService.GetParam<CpxWifiPriority>(config);
                    break;
            }

            return param;
        }

        public override void UpdateContext(IDevice device, bool validates = true)
        {
            Application.Core.Domain.MemoryMap.Config config = device.Config;

            // Without priority support no per-channel bytes are written here.
            if (_context.CurrentContext.Properties.Support.ChannelPriorities)
            {
                // Save the order.
                if (_selectedChannels != null)
                {
                    foreach (IChannel channelType in _selectedChannels)
                    {
                        ByteParam param = GetChannelParam(config, channelType.Type);

                        param.Value = channelType.Priority;

                        _memoryMapService.SetParam(config, param);
                    }
                }

                // Disabled channels
                foreach (ChannelType channelType in AllChannelTypes)
                {
                    // A type counts as disabled when no selected channel has it, or when there is
                    // no selection at all; with CELLULAR and SMS selected, ETHERNET and WIFI get
                    // zero.
                    if (!(_selectedChannels != null && _selectedChannels.Count(e => e.Type == channelType) > 0))
                    {
                        ByteParam param = GetChannelParam(config, channelType);

                        param.Value = 0x00;

                        _memoryMapService.SetParam(config, param);
                    }
                }
            }
            else
            {
                ClearUnusedChannelsFromMap(device);
            }

            // push changes to the other views to update the UI
            _messenger.Publish(new RefreshSummaryMessage(this, false) { RefreshChannels = true });

            // The list is replaced rather than appended to, so it ends with exactly one Clone
            // result per current monitoring channel.
            device.ChannelTypes = new ObservableCollection<IChannel>();
            foreach (IChannel e in _context.ObservableDevice.MonitoringChannels)
            {
                device.ChannelTypes.Add((IChannel)e.Clone());
            }

            _logger.Info($"{this} updated context");
        }
    }
}
