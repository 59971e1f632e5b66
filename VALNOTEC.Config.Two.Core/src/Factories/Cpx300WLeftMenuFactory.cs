using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Left menu for the Cpx300W, grouped into hardware, monitoring centre and connection channels.
    /// The channels group, with its separator and header, is marked HiddenForInstaller so none of
    /// it is left showing to installers.
    /// </summary>
    public class Cpx300WLeftMenuFactory : ILeftMenuFactory
    {
        /// <summary>
        /// Links this menu layout to the Cpx300W device type.
        /// </summary>
        public DeviceType Type => DeviceType.CPX300W;

        /// <summary>
        /// The two monitoring entries (Ip, Sms) and the channel entries don't set IsEnabled to
        /// true, so they start with the property's default. The other items are enabled.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            // List order is display order, with each MenuNodeModel header placed before its
            // group's items. IoCConstruct builds a new view model on every call, so each call
            // returns its own set of instances. The smart home entry is resolved through its
            // interface instead, so its lifetime follows that registration, and the cast throws if
            // the resolved object is not a BaseViewModel.
            return new List<MenuItemBaseModel>
            {
                new MenuNodeModel { Text = Resource.Hardware.ToUpper() },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<SummaryViewModel>(),
                    IconName = "ClipboardTextOutline",
                    IsEnabled = true,
                    Type = MenuItemType.Summary
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<ControlPanelSettingsViewModel>(),
                    IconName = "Settings",
                    IsEnabled = true,
                    Type = MenuItemType.ControlPanelSettings
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<PartitionsViewModel>(),
                    IconName = "HomeGroup",
                    IsEnabled = true,
                    Type = MenuItemType.Partitions
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<ZonesAndDevicesViewModel>(),
                    IconName = "RouterWireless",
                    IsEnabled = true,
                    Type = MenuItemType.Devices
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<UsersViewModel>(),
                    IconName = "AccountMultiple",
                    IsEnabled = true,
                    Type = MenuItemType.Users
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<SmsSettingsViewModel>(),
                    IconName = "MessageSettingsVariant",
                    IsEnabled = true,
                    Type = MenuItemType.SmsSettings
                },
                new MenuItemModel
                {
                    Content =
                        (BaseViewModel)MvvmCross.Mvx.IoCProvider
                            .Resolve<VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels.ISmartHomeViewModel>(),
                    IconName = "HomeAutomation",
                    IsEnabled = true,
                    Type = MenuItemType.SmartHome
                },
                new MenuSeparatorModel(),
                new MenuNodeModel { Text = Resource.MonitoringCenter.ToUpper() },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<TcpIpMonitoringViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.MonitoringTcpIp
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<SmsMonitoringViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.MonitoringSms
                },
                new MenuItemModel
                {
                    Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<EventsModifiersViewModel>(),
                    IconName = "TooltipEdit",
                    IsEnabled = true,
                    Type = MenuItemType.EventsAndModifiers
                },
                new MenuSeparatorModel { HiddenForInstaller = true },
                new MenuNodeModel { Text = Resource.ConnectionChannels.ToUpper(), Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<ConnectionChannelsViewModel>(), IconName = "PencilCircleOutline", Type = MenuItemType.ConnectionChannels, HiddenForInstaller = true },
                new MenuItemModel { Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<EthernetViewModel>(), IconName = "EthernetCable", Type = MenuItemType.IpConnectionSettings, HiddenForInstaller = true },
                new MenuItemModel { Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<WifiViewModel>(), IconName = "Wifi", Type = MenuItemType.Wifi, HiddenForInstaller = true },
                new MenuItemModel { Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<CellularNetworkViewModel>(), IconName = "RadioTower", Type = MenuItemType.GprsConnectionSettings, HiddenForInstaller = true },
                new MenuItemModel { Content = MvvmCross.Mvx.IoCProvider.IoCConstruct<SmsModeViewModel>(), IconName = "MessageTextOutline", Type = MenuItemType.SmsConnectionSettings, HiddenForInstaller = true }
            };
        }
    }
}
