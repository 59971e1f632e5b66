using VALNOTEC.Config.Two.Core.ViewModels;
using Application.Core.Configuration;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.Resources;
using MvvmCross;
using System;
using System.Collections.Generic;

namespace VALNOTEC.Config.Two.Core.Factories
{
    /// <summary>
    /// Supplies the menu for EPX400XC devices; LeftMenuFactory picks it by comparing Type with the
    /// device's type.
    /// </summary>
    public class Epx400XCLeftMenuFactory : ILeftMenuFactory
    {
        public Application.Core.Domain.Device.DeviceType Type => Application.Core.Domain.Device.DeviceType.EPX400XC;

        /// <summary>
        /// Every call builds a new list, and IoCConstruct creates fresh view model instances, so
        /// two calls never share a view model. Entries come back in the order they are added, with
        /// each header before the items it groups.
        /// </summary>
        public ICollection<MenuItemBaseModel> GetLeftMenuItems()
        {
            var result = new List<MenuItemBaseModel>();

            #region hardware

            result.Add(new MenuNodeModel() { Text = Resource.Hardware.ToUpper() });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<SummaryTransmitterViewModel>(),
                IconName = "ClipboardTextOutline",
                IsEnabled = true,
                Type = MenuItemType.Summary

            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<TransmitterSettingsViewModel>(),
                IconName = "Settings",
                IsEnabled = true,
                Type = MenuItemType.TransmitterSettings
            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<PartitionsTransmitterViewModel>(),
                IconName = "HomeGroup",
                IsEnabled = true,
                Type = MenuItemType.Partitions
            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<InputsOutputsTransmitterViewModel>(),
                IconName = "RouterWireless",
                IsEnabled = true,
                Type = MenuItemType.InputsOutputs
            });
            // Only the SMS, RS-232 and phone line entries in this section are flagged as hidden
            // from installers.
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<SmsSettingsTransmitterViewModel>(),
                IconName = "MessageSettingsVariant",
                IsEnabled = true,
                Type = MenuItemType.SmsSettings,
                HiddenForInstaller = true
            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<Rs232ViewModel>(),
                IconName = "Rs232",
                IsEnabled = true,
                Type = MenuItemType.Rs232,
                HiddenForInstaller = true
            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<PhoneLineViewModel>(),
                IconName = "PhoneClassic",
                IsEnabled = true,
                Type = MenuItemType.PhoneLine,
                HiddenForInstaller = true
            });
            // This separator is not flagged, so installers still see it above the monitoring
            // section.
            result.Add(new MenuSeparatorModel());
            #endregion

            #region monitoring
            result.Add(new MenuNodeModel { Text = Resource.MonitoringCenter.ToUpper() });
            // IsEnabled is not set on the two monitoring channels or on the channel entries below,
            // so they keep the model's default.
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<TransmitterTcpIpMonitoringViewModel>(),
                IconName = "CalendarText",
                Type = MenuItemType.MonitoringTcpIp
            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<TransmitterSmsMonitoringViewModel>(),
                IconName = "CalendarText",
                Type = MenuItemType.MonitoringSms
            });
            result.Add(new MenuItemModel()
            {
                Content = Mvx.IoCProvider.IoCConstruct<MonitoringAdvancedViewModel>(),
                IconName = "TooltipEdit",
                IsEnabled = true,
                Type = MenuItemType.MonitoringAdvanced
            });
            #endregion

            // Flagged because every entry after it is hidden from installers; without the flag
            // they would see a separator with nothing under it.
            result.Add(new MenuSeparatorModel() { HiddenForInstaller = true });

            #region services
            // Unlike the other headers, this node also carries its own view model, icon and Type.
            result.Add(new MenuNodeModel() { Text = Resource.ConnectionChannels.ToUpper(), Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsTransmitterViewModel>(), IconName = "PencilCircleOutline", Type = MenuItemType.ConnectionChannels, HiddenForInstaller = true });
            result.Add(new MenuItemModel() { Content = Mvx.IoCProvider.IoCConstruct<EthernetTransmitterViewModel>(), IconName = "EthernetCable", Type = MenuItemType.IpConnectionSettings, HiddenForInstaller = true }); //ethernet
            result.Add(new MenuItemModel() { Content = Mvx.IoCProvider.IoCConstruct<CellularNetworkTransmitterViewModel>(), IconName = "RadioTower", Type = MenuItemType.GprsConnectionSettings, HiddenForInstaller = true });
            result.Add(new MenuItemModel() { Content = Mvx.IoCProvider.IoCConstruct<SmsModeTransmitterViewModel>(), IconName = "MessageTextOutline", Type = MenuItemType.SmsConnectionSettings, HiddenForInstaller = true }); //gsm
            #endregion

            return result;
        }
    }
}
