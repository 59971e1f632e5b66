using System.Collections.Generic;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Builds the side menu for the Wx2NB model only.
    /// </summary>
    public class Wx2NBLeftMenuFactory : ILeftMenuFactory
    {
        public DeviceType Type => DeviceType.WX2NB;

        /// <summary>
        /// Each call constructs new view models through the IoC container, so menu items from two
        /// calls never share view model instances.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            // Phone line, the separator before connection channels, the connection channels node
            // and Wi-Fi set HiddenForInstaller. Keep each separator's flag matching the section it
            // precedes. The TCP/IP monitoring item, the connection channels node and Wi-Fi leave
            // IsEnabled unset, so they keep the model's default. Connection channels is a node
            // that also carries its own view model.
            var viewsJallanor = new List<MenuItemBaseModel>
            {
                new MenuNodeModel {Text = Resource.Hardware.ToUpper()},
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
                    Content = Mvx.IoCProvider.IoCConstruct<PhoneLineViewModel>(),
                    IconName = "PhoneClassic",
                    IsEnabled = true,
                    Type = MenuItemType.PhoneLine,
                    HiddenForInstaller = true
                },
                new MenuSeparatorModel(),
                new MenuNodeModel {Text = Resource.MonitoringCenter.ToUpper()},
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<TransmitterTcpIpMonitoringViewModel>(),
                    IconName = "CalendarText",
                    Type = MenuItemType.MonitoringTcpIp,
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<MonitoringAdvancedViewModel>(),
                    IconName = "TooltipEdit",
                    IsEnabled = true,
                    Type = MenuItemType.MonitoringAdvanced,
                },
                new MenuSeparatorModel {HiddenForInstaller = true},
                new MenuNodeModel
                {
                    Text = Resource.ConnectionChannels.ToUpper(),
                    Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsTransmitterViewModel>(),
                    IconName = "PencilCircleOutline",
                    Type = MenuItemType.ConnectionChannels,
                    HiddenForInstaller = true,
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<WifiTransmitterViewModel>(),
                    IconName = "Wifi",
                    Type = MenuItemType.Wifi,
                    HiddenForInstaller = true
                }
            };

            return viewsJallanor;
        }
    }
}
