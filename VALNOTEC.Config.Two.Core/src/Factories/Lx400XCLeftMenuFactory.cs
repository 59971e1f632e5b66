using System;
using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.Domain.SharedModels;
using VALNOTEC.Config.Two.Core.Events;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Models.NavigationModels;
using Application.Core.MvvmApp.Resources;
using VALNOTEC.Config.Two.Core.Factories;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Localization;
using MvvmCross.Plugin.Messenger;
using Application.Core.MvvmApp.Models.ValidationRules;

namespace VALNOTEC.Config.Two.Core.Factories
{
/// <summary>
/// Left menu for the TL_LX400XC model. Its list matches the TL_PX200NB menu except for the Ethernet
/// entry under connection channels, so a change to a shared entry usually belongs in both
/// factories.
/// </summary>
public class Lx400XCLeftMenuFactory : ILeftMenuFactory
{
    public DeviceType Type => DeviceType.LX400XC;

    /// <summary>
    /// Builds a new list on every call. IoCConstruct creates a fresh view model for each entry, so
    /// every page is constructed up front, even pages hidden for installers. Two calls never share
    /// view models.
    /// </summary>
    public ICollection<MenuItemBaseModel> GetLeftMenuItems()
    {
        // The list order is the menu order: a header node, then its items, then a separator before
        // the next header. The separator before the connection channels header is hidden for
        // installers, like that header and all its items, so the divider goes away with the
        // section.
        var leftMenuItems = new List<MenuItemBaseModel>
        {
            new MenuNodeModel
            {
                // ToUpper uses the current culture, so the heading is fixed in that culture's
                // casing when the list is built.
                Text = Resource.Hardware.ToUpper()
            },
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
            new MenuNodeModel
            {
                Text = Resource.MonitoringCenter.ToUpper()
            },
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
            new MenuSeparatorModel
            {
                HiddenForInstaller =  true
            },
            new MenuNodeModel
            {
                Text = Resource.ConnectionChannels.ToUpper(),
                Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsTransmitterViewModel>(),
                IconName = "PencilCircleOutline",
                Type = MenuItemType.ConnectionChannels,
                HiddenForInstaller =  true
            },
            new MenuItemModel
            {
                Content = Mvx.IoCProvider.IoCConstruct<EthernetTransmitterViewModel>(),
                IconName = "EthernetCable",
                Type = MenuItemType.IpConnectionSettings,
                HiddenForInstaller =  true
            },
            new MenuItemModel
            {
                Content = Mvx.IoCProvider.IoCConstruct<CellularNetworkTransmitterViewModel>(),
                IconName = "RadioTower",
                Type = MenuItemType.GprsConnectionSettings,
                HiddenForInstaller =  true
            },
            new MenuItemModel
            {
                Content = Mvx.IoCProvider.IoCConstruct<SmsModeTransmitterViewModel>(),
                IconName = "MessageTextOutline",
                Type = MenuItemType.SmsConnectionSettings,
                HiddenForInstaller =  true
            }
        };

        return leftMenuItems;
    }

}
}
