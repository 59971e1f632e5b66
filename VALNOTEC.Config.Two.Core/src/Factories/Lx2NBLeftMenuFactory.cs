namespace VALNOTEC.Config.Two.Core.Factories
{
  using System.Collections.Generic;
  using Application.Core.Domain.Device;
  using Application.Core.MvvmApp.Models.MenuModels;
  using Application.Core.Resources;
  using MvvmCross;
  using ViewModels;

  /// <summary>
  /// Menu for the Lx2NB model. It is Lx20BLeftMenuFactory's list without the Rs232 item, so keep
  /// the shared items in step across both factories.
  /// </summary>
  public class Lx2NBLeftMenuFactory : ILeftMenuFactory
  {
    public DeviceType Type => DeviceType.LX2NB;

    /// <summary>
    /// A fresh set of view models is constructed through IoCConstruct on every call.
    /// </summary>
    public ICollection<MenuItemBaseModel> GetLeftMenuItems()
    {
      // Unlike the Hardware and MonitoringCenter headers, the connection-channels node carries
      // Content and a Type, so it opens its own screen as well as heading its section. That node,
      // its two items and the separator before it are all hidden from installers together. SMS
      // settings and phone line are also hidden from installers.
      var leftPanelMenuItems = new List<MenuItemBaseModel>
      {
        new MenuNodeModel { Text = Resource.Hardware.ToUpper() },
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
          Content = Mvx.IoCProvider.IoCConstruct<PhoneLineViewModel>(),
          IconName = "PhoneClassic",
          IsEnabled = true,
          Type = MenuItemType.PhoneLine,
          HiddenForInstaller = true
        },
        new MenuSeparatorModel(),
        new MenuNodeModel { Text = Resource.MonitoringCenter.ToUpper() },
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
        new MenuSeparatorModel {HiddenForInstaller = true},
        new MenuNodeModel {Text = Resource.ConnectionChannels.ToUpper(), Content = Mvx.IoCProvider.IoCConstruct<ConnectionChannelsTransmitterViewModel>(), IconName = "PencilCircleOutline", Type = MenuItemType.ConnectionChannels, HiddenForInstaller = true},
        new MenuItemModel {Content = Mvx.IoCProvider.IoCConstruct<CellularNetworkTransmitterViewModel>(), IconName = "RadioTower", Type = MenuItemType.GprsConnectionSettings, HiddenForInstaller = true},
        new MenuItemModel {Content = Mvx.IoCProvider.IoCConstruct<SmsModeTransmitterViewModel>(), IconName = "MessageTextOutline", Type = MenuItemType.SmsConnectionSettings, HiddenForInstaller = true}
      };

      return leftPanelMenuItems;
    }
  }
}
