using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Menu for DeviceType.LX30B. Unlike the Bo032N menu, it includes the Rs232 page and has no
    /// event-descriptions page. The shared entries are repeated in both factories, so a change to
    /// one usually belongs in the other too.
    /// </summary>
    public class Lx30BLeftMenuFactory : ILeftMenuFactory
    {
        /// <summary>
        /// The device type whose left menu this factory builds.
        /// </summary>
        public DeviceType Type => DeviceType.LX30B;

        /// <summary>
        /// Every call builds a new list. It also creates new view model instances through
        /// IoCConstruct, so page state held by an earlier menu's view models does not carry over.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            // List order is display order. A node heads each group, and separators divide the
            // groups. The separator before the connection-channels node is hidden for installers,
            // like every entry in that group, so installers do not see a separator with nothing
            // under it. Entries that do not set IsEnabled keep the model's default.
            var configMenuItems = new List<MenuItemBaseModel>
            {
                new MenuNodeModel
                {
                    // ToUpper uses the current culture, so the header casing follows the UI
                    // language.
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
            // The caller gets its own List, so changes to it do not affect later calls.
            return configMenuItems;
        }
    }
}
