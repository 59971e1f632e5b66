/*
 * Maps each transmitter channel type to its priority byte parameter in the memory map, and writes
 * the chosen channel setup into the device config. With priority support, selected channels get
 * their priority and every other type in AllChannelTypes gets 0. Without it, unused channels are
 * cleared instead. A summary refresh is then published and the device's channel list is rebuilt
 * from the monitoring channels.
 */
using System;
using System.Linq;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitoring;
using Application.Core.DataContext;
using Application.Core.Services;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap;


namespace VALNOTEC.Config.Two.Core.ViewModels
{
	public class ConnectionChannelsTransmitterViewModel : ConnectionChannelsBaseViewModel
	{
		public ConnectionChannelsTransmitterViewModel(IDataContext context, IMemoryMapService memoryMapService) : base(context, memoryMapService) { }

		/// <summary>
		/// Sms is stored in the SMS priority parameter; a type not listed here returns null.
		/// </summary>
		protected override ByteParam GetChannelParam(Application.Core.Domain.MemoryMap.Config config, ChannelType type)
		{
			ByteParam param = null;
			switch (type)
			{
				case ChannelType.Sms:
					param = _memoryMapService.GetParam<TransmitterSmsPriority>(config);
					break;
				case ChannelType.Ethernet:
					param = _memoryMapService.GetParam<TransmitterEthernetPriority>(config);
					break;
				case ChannelType.CellularNetwork:
					param = _memoryMapService.GetParam<TransmitterCellularNetworkPriority>(config);
					break;
				case ChannelType.Wifi:
					param = _memoryMapService.GetParam<TransmitterWifiNetworkPriority>(config);
					break;
			}
			return param;
		}

		public override void UpdateContext(IDevice device, bool validates = true)
		{
			var config = device.Config;

			if (_context.CurrentContext.Properties.Support.ChannelPriorities)
			{
				if (_selectedChannels != null)
				{
					foreach (var channel in _selectedChannels)
					{
						var param = GetChannelParam(config, channel.Type);
						param.Value = channel.Priority;
						_memoryMapService.SetParam(config, param);
					}
				}

				// Runs after the selected-channel loop and touches only unselected types, so
				// chosen priorities stay intact. If _selectedChannels is null, every type is set
				// to 0. For example, selecting only Lan sets the other types to 0.
				foreach (var channelType in AllChannelTypes)
				{
					if (_selectedChannels == null || _selectedChannels.Count(e => e.Type == channelType) <= 0)
					{
						var param = GetChannelParam(config, channelType);
						param.Value = 0;
						_memoryMapService.SetParam(config, param);
					}
				}
			}
			else
			{
				ClearUnusedChannelsFromMap(device);
			}
			_messenger.Publish(new RefreshSummaryMessage(this) { RefreshChannels = true });

			// Replaces the device's list with a new collection rather than editing it, then fills
			// it with each monitoring channel's Clone() result.
			device.ChannelTypes = new System.Collections.ObjectModel.ObservableCollection<IChannel>();

			foreach (var item in _context.ObservableDevice.MonitoringChannels)
			{
				device.ChannelTypes.Add((IChannel)item.Clone());
			}

			_logger.Info($"{this} updated context");
		}
	}
}
