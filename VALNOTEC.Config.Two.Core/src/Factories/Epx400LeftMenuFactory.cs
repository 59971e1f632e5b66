using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.Factories
{
	public class Epx400LeftMenuFactory : ILeftMenuFactory
	{
		/// <summary>
		/// Epx400A20CULeftMenuFactory repeats this same list under another Type. A page added or
		/// removed here is not reflected there.
		/// </summary>
		public DeviceType Type => DeviceType.EPX400;

		/// <summary>
		/// Every call builds a fresh list, and IoCConstruct creates new view models each time.
		/// Building the menu twice therefore yields two independent sets of screens.
		/// </summary>
		public ICollection<MenuItemBaseModel> GetLeftMenuItems()
		{
			// The list order is the display order. Hardware entries come first, then
			// monitoring-centre settings, then connection channels. Header text goes through
			// ToUpper, which follows the current culture. The last separator, the
			// connection-channel header and its items all carry HiddenForInstaller, so the whole
			// group disappears for installers.
			var menuItems = new List<MenuItemBaseModel>()
			{
				new MenuNodeModel() {Text = Resource.Hardware.ToUpper()},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<SummaryTransmitterViewModel>(),
					IconName = "ClipboardTextOutline",
					IsEnabled = true,
					Type = MenuItemType.Summary

				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<TransmitterSettingsViewModel>(),
					IconName = "Settings",
					IsEnabled = true,
					Type = MenuItemType.TransmitterSettings
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<PartitionsTransmitterViewModel>(),
					IconName = "HomeGroup",
					IsEnabled = true,
					Type = MenuItemType.Partitions
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<InputsOutputsTransmitterViewModel>(),
					IconName = "RouterWireless",
					IsEnabled = true,
					Type = MenuItemType.InputsOutputs
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<SmsSettingsTransmitterViewModel>(),
					IconName = "MessageSettingsVariant",
					IsEnabled = true,
					Type = MenuItemType.SmsSettings,
					HiddenForInstaller = true
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<Rs232ViewModel>(),
					IconName = "Rs232",
					IsEnabled = true,
					Type = MenuItemType.Rs232,
					HiddenForInstaller = true
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<PhoneLineViewModel>(),
					IconName = "PhoneClassic",
					IsEnabled = true,
					Type = MenuItemType.PhoneLine,
					HiddenForInstaller = true
				},
				new MenuSeparatorModel(),
				new MenuNodeModel() {Text = Resource.MonitoringCenter.ToUpper()},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<TransmitterTcpIpMonitoringViewModel>(),
					IconName = "CalendarText",
					Type = MenuItemType.MonitoringTcpIp
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<TransmitterSmsMonitoringViewModel>(),
					IconName = "CalendarText",
					Type = MenuItemType.MonitoringSms
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<MonitoringAdvancedViewModel>(), 
					IconName = "TooltipEdit",
					IsEnabled = true,
					Type = MenuItemType.MonitoringAdvanced
				},
				new MenuSeparatorModel()
				{
					HiddenForInstaller = true
				},
				new MenuNodeModel() {Text = Resource.ConnectionChannels.ToUpper(), Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsTransmitterViewModel>(), IconName = "PencilCircleOutline", Type = MenuItemType.ConnectionChannels, HiddenForInstaller = true },
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<EthernetTransmitterViewModel>(),
					IconName = "EthernetCable",
					Type = MenuItemType.IpConnectionSettings,
					HiddenForInstaller = true
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<CellularNetworkTransmitterViewModel>(),
					IconName = "RadioTower",
					Type = MenuItemType.GprsConnectionSettings,
					HiddenForInstaller = true
				},
				new MenuItemModel
				{
					Content = Mvx.IoCProvider.IoCConstruct<SmsModeTransmitterViewModel>(),
					IconName = "MessageTextOutline",
					Type = MenuItemType.SmsConnectionSettings,
					HiddenForInstaller = true
				}
			};

			// Callers receive their own mutable list.
			return menuItems;
		}
	}
}
