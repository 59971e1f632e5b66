using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.Factories
{
	public class Epx400A20CULeftMenuFactory : ILeftMenuFactory
	{
		/// <summary>
		/// Only this value differs from Epx400LeftMenuFactory. The menu entries match that
		/// factory's one for one.
		/// </summary>
		public DeviceType Type => DeviceType.EPX400A20CU;

		/// <summary>
		/// Each call builds a new list and constructs new view models through IoCConstruct, so no
		/// screen instance is shared between calls.
		/// </summary>
		public ICollection<MenuItemBaseModel> GetLeftMenuItems()
		{
			// Entries show in list order: each header node comes before the items it groups, and
			// separators sit between groups. The separator above the connection-channel header is
			// hidden for installers, as is that header and every item under it. So installers see
			// no divider above a group that is entirely hidden from them.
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

			// The list is new for each call, so a caller may change it without affecting other
			// callers.
			return menuItems;
		}
	}
}
