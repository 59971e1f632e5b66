using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Menu for DeviceType.LX3NB. Unlike the Bo30B menu, it has no Rs232 page and adds the
    /// event-descriptions page under the monitoring centre. Keep the shared entries matching the
    /// other factory.
    /// </summary>
    internal class Lx3NBLeftMenuFactory : ILeftMenuFactory
    {
        /// <summary>
        /// The device type whose left menu this factory builds.
        /// </summary>
        public DeviceType Type => DeviceType.LX3NB;

        /// <summary>
        /// Builds a new list and new view models on each call, through IoCConstruct. Menus built by
        /// separate calls share no page instances.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            // Entries appear in list order. Nodes act as group headers, separators split the
            // groups, and HiddenForInstaller removes an entry from installers' view. The
            // connection-channels group, including the separator before it, is hidden for
            // installers as a whole. Its node also carries a view model, so the header opens a
            // page.
            var configMenuItems = new List<MenuItemBaseModel>
            {
                new MenuNodeModel
                {
                    // Culture-sensitive upper-casing of the localized header text.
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
                    Type = MenuItemType.TransmitterSettings,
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
                    Content = Mvx.IoCProvider.IoCConstruct<InputsOutputsDynamicViewModel>(),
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
                    Type = MenuItemType.MonitoringTcpIp,
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<TransmitterSmsMonitoringViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.MonitoringSms,
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<DescriptionOfEventsViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.DescriptionOfEvents,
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
                    HiddenForInstaller = true
                },
                new MenuNodeModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsTransmitterViewModel>(),
                    Text = Resource.ConnectionChannels.ToUpper(),
                    IconName = "PencilCircleOutline",
                    Type = MenuItemType.ConnectionChannels,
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
            // Each caller receives a separate List, so editing it leaves later menus unchanged.
            return configMenuItems;
        }
    }
}
