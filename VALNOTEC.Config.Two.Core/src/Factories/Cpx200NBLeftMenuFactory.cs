using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using Application.Core.MvvmApp.Models;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Supplies the left menu for CpxNBUnit devices. List order is display order, and each
    /// MenuNodeModel heads the entries that follow it, up to the next separator or node.
    /// </summary>
    public class Cpx200NBLeftMenuFactory : ILeftMenuFactory
    {
        /// <summary>
        /// Identifies the device type whose menu this factory builds.
        /// </summary>
        public DeviceType Type => DeviceType.CPX200NB;

        /// <summary>
        /// Each call builds a new list and constructs every view model afresh through the IoC
        /// container, so two calls never share item instances. Entries that leave IsEnabled unset
        /// keep the model's default.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            // The last separator, the connection-channel node and its two child items are all
            // marked HiddenForInstaller. Hiding them together for an installer also drops the
            // separator, which would otherwise end the menu with nothing under it. The channel
            // node is the only node given Content, so it opens a page of its own.
            return new List<MenuItemBaseModel>
            {
                // Hardware
                new MenuNodeModel
                {
                    // ToUpper uses the current culture, so header casing follows the UI language.
                    Text = Resource.Hardware.ToUpper()
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<SummaryViewModel>(),
                    IconName = "ClipboardTextOutline",
                    IsEnabled = true,
                    Type = MenuItemType.Summary
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<ControlPanelSettingsViewModel>(),
                    IconName = "Settings",
                    IsEnabled = true,
                    Type = MenuItemType.ControlPanelSettings
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<PartitionsViewModel>(),
                    IconName = "HomeGroup",
                    IsEnabled = true,
                    Type = MenuItemType.Partitions
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<ZonesAndDevicesViewModel>(),
                    IconName = "RouterWireless",
                    IsEnabled = true,
                    Type = MenuItemType.Devices
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<UsersViewModel>(),
                    IconName = "AccountMultiple",
                    IsEnabled = true,
                    Type = MenuItemType.Users
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<SmsSettingsViewModel>(),
                    IconName = "MessageSettingsVariant",
                    IsEnabled = true,
                    Type = MenuItemType.SmsSettings
                },
                new MenuSeparatorModel(),

                // Monitoring center
                new MenuNodeModel
                {
                    Text = Resource.MonitoringCenter.ToUpper()
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<TcpIpMonitoringViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.MonitoringTcpIp
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<SmsMonitoringViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.MonitoringSms
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<EventsModifiersViewModel>(),
                    IconName = "TooltipEdit",
                    IsEnabled = true,
                    Type = MenuItemType.EventsAndModifiers
                },
                new MenuSeparatorModel
                {
                    HiddenForInstaller = true
                },

                new MenuNodeModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsViewModel>(),
                    IconName = "PencilCircleOutline",
                    Text = Resource.ConnectionChannels.ToUpper(),
                    Type = MenuItemType.ConnectionChannels,
                    HiddenForInstaller = true
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<CellularNetworkViewModel>(),
                    IconName = "RadioTower",
                    Type = MenuItemType.GprsConnectionSettings,
                    HiddenForInstaller = true
                },

                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<SmsModeViewModel>(),
                    IconName = "MessageTextOutline",
                    Type = MenuItemType.SmsConnectionSettings,
                    HiddenForInstaller = true
                },
            };
        }
    }
}
