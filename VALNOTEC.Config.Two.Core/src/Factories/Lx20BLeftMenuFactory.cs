namespace VALNOTEC.Config.Two.Core.Factories
{
  using System.Collections.Generic;
  using Application.Core.Domain.Device;
  using Application.Core.MvvmApp.Models.MenuModels;
  using Application.Core.Resources;
  using MvvmCross;
  using ViewModels;

  /// <summary>
  /// Menu for the Lx20B model. Its list matches Lx2NBLeftMenuFactory's except for the Rs232 item,
  /// so any change to a shared item belongs in both factories.
  /// </summary>
  public class Lx20BLeftMenuFactory : ILeftMenuFactory
  {
    public DeviceType Type => DeviceType.LX20B;

    /// <summary>
    /// Each call constructs new view models through IoCConstruct, so items from separate calls hold
    /// separate view model instances.
    /// </summary>
    public ICollection<MenuItemBaseModel> GetLeftMenuItems()
    {
      // List order is kept. Each MenuNodeModel header comes before the items of its section. The
      // two monitoring items leave IsEnabled unset and take the model's default, unlike their
      // neighbours. The last separator, the connection-channels node and both items under it all
      // set HiddenForInstaller, so an installer gets neither an empty section nor a trailing
      // separator. Rs232 is hidden from installers like SMS settings and phone line.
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
