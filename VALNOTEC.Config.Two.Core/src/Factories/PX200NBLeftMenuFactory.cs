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
    /// Left menu for the TL_PX200NB model. It has the same entries, order and installer flags as
    /// the TL_LX400XC menu, minus Ethernet. Its connection channels section holds only cellular
    /// network and SMS mode. Shared entries have to be edited in both factories to keep the two
    /// menus alike.
    /// </summary>
    public class PX200NBLeftMenuFactory : ILeftMenuFactory
    {
        /// <summary>
        /// This is the device model whose menu this factory returns. Apart from the missing
        /// Ethernet entry, it is the only thing that sets this factory apart from the TL_LX400XC
        /// one.
        /// </summary>
        public DeviceType Type => DeviceType.PX200NB;

        /// <summary>
        /// Returns a new list on each call. IoCConstruct builds a fresh view model for every entry
        /// when the list is built, not when the page is opened. Hidden entries are still
        /// constructed, and their constructors run for installers too.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            // Entries appear in list order. Header nodes that carry only Text act as section
            // titles. The connection channels node also has Content and Type, so it is the one
            // header with its own page. Entries hidden for installers are SMS settings, RS232 and
            // phone line under hardware, plus the whole connection channels section. That includes
            // the separator in front of the section, so the divider is removed along with it. The
            // TCP/IP and SMS monitoring entries leave IsEnabled unset and take the model's
            // default, unlike the advanced monitoring entry.
            var leftMenuItems = new List<MenuItemBaseModel>
                                                    {
                                                        new MenuNodeModel
                                                        {
                                                            // Headings are upper-cased with the current culture
                                                            // when the list is built, and they keep that casing
                                                            // until the menu is rebuilt.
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
                                                            HiddenForInstaller =  true
                                                        },
                                                        new MenuItemModel
                                                        {
                                                            Content = Mvx.IoCProvider.IoCConstruct<Rs232ViewModel>(),
                                                            IconName = "Rs232",
                                                            IsEnabled = true,
                                                            Type = MenuItemType.Rs232,
                                                            HiddenForInstaller =  true
                                                        },
                                                        new MenuItemModel
                                                        {
                                                            Content = Mvx.IoCProvider.IoCConstruct<PhoneLineViewModel>(),
                                                            IconName = "PhoneClassic",
                                                            IsEnabled = true,
                                                            Type = MenuItemType.PhoneLine,
                                                            HiddenForInstaller =  true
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

            // Every call starts from a new list, so a caller that adds or removes entries on this
            // instance does not affect later calls.
            return leftMenuItems;
        }

    }
}
