/*
 * Routes navigation requests for the desktop app. Each created view is first offered to Present,
 * which turns views marked with the dialog or window attribute into messenger messages for whoever
 * shows dialogs and windows. Other views are placed according to the view model instance in the
 * request. A section view model becomes the main view model's Content, while an item view model
 * becomes the selection inside the section list shown earlier. Section view models are kept in
 * fields for later item requests. The main view model has to be shown before any section, because
 * the section branches and the fallback branch write to its Content. Requests without an instance
 * go to the base presenter.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MvvmCross.Platforms.Wpf.Presenters;
using MvvmCross.ViewModels;
using MvvmCross.Views;
using System.Windows.Controls;
using Application.Core.Exceptions;
using Application.Core.MvvmApp.Messages;
using VALNOTEC.Config.Two.Core.Attributes;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.Messages;
using VALNOTEC.Config.Two.Desktop.Views;
using VALNOTEC.Config.Two.Desktop.Views.DialogViews;
using MvvmCross;
using MvvmCross.Exceptions;
using MvvmCross.Platforms.Wpf.Presenters.Attributes;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using NLog;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Desktop.Utils;

namespace VALNOTEC.Config.Two.Desktop.Presenters
{
    /// <inheritdoc />
    /// <summary>
    /// Класс-обертка, который позволяет открывать диалоговые окна и окна через сообщения
    /// и размещать представления в главном окне.
    /// </summary>
    public class Presenter : MvxWpfViewPresenter
    {
        /// <summary>
        /// Логгер
        /// </summary>
        private readonly Logger _logger;

        /// <summary>
        /// Set when a MainViewModel request passes through Show. Later section and fallback
        /// requests put their view elements into its Content.
        /// </summary>
        private MainViewModel _mainViewModel;
        /// <summary>
        /// Shared by the dynamic and the transmitter input/output sections, whichever was shown
        /// last. The three wired transmitter item branches set its SelectedItem.
        /// </summary>
        private IListSelectedItemViewDisplayer _inputsOutputsViewModel;
        /// <summary>
        /// Each remembered section view model is assigned when its list is shown and read when one
        /// of its items is requested. An item request therefore expects its list to have been shown
        /// first; otherwise the field is still null, and the resulting exception is caught and
        /// logged by Show, which returns false.
        /// </summary>
        private ZonesAndDevicesViewModel _zonesAndDevicesViewModel;
        private UsersViewModel _usersViewModel;
        private PartitionsViewModel _partitionsViewModel;
        private PartitionsTransmitterViewModel _partitionsTransmitterViewModel;
        private SmartHomeViewModel _smartHomeViewModel;
        private SmartHomeDevicesViewModel _smartDevicesViewModel;
        private SmartHomeScenesViewModel _smartHomeScenesViewModel;
        /// <summary>
        /// Despite its name, this holds the rules tab view model. It is set when
        /// SmartHomeRulesViewModel is shown and is used to select a single rule.
        /// </summary>
        private SmartHomeRulesViewModel _smartHomeTriggersViewModel;

        public Presenter(ContentControl control) : base(control)
        {
            _logger = LogManager.GetCurrentClassLogger();
        }

        /// <summary>
        /// Производит перенавигацию
        /// </summary>
        /// <param name="request">Запрос о перенавигации</param>
        /// <returns>Результат перенавигации: true - перенавигация успешна, false - перенавигация неуспешна</returns>
        public override Task<bool> Show(MvxViewModelRequest request)
        {
            // Any exception from creating the view, presenting it or handling a branch is caught
            // below. It is logged with the target view model type, and the request reports false
            // instead of propagating the error.
            try
            {
                //Создадим представление по запросу
                var frameworkElement = Mvx.IoCProvider.Resolve<IMvxWpfViewLoader>().CreateView(request);

                //Откроем диалоговое окно с представлением frameworkElement
                //В случае успеха выходим из метода
                if (Present(frameworkElement).Result)
                {
                    // Dialogs and windows are already handed off by message inside Present, so
                    // navigation counts as done without placing anything. Present finishes
                    // synchronously, so reading Result here does not wait.
                    return Task.FromResult(true);
                }

                //Так как frameworkElement не является диалоговым, будем представлять данное
                //представление как обычно или как представление для левого меню
                if (request is MvxViewModelInstanceRequest instanceRequest)
                {
                    //Это запрос на открытие главного окна
                    if (instanceRequest.ViewModelInstance is MainViewModel mainViewModel)
                    {
                        // Stored before base.Show runs, so that later section requests can write
                        // its Content.
                        _mainViewModel = mainViewModel;

                        if (frameworkElement is MainView main)
                        {
                            // base.Show builds and places the main view itself from the request,
                            // so the element created above is not needed and is disposed.
                            main.Dispose();
                        }

                        // Published before the base presenter shows the main view.
                        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new StartViewInitializedMessage(this));

                        return base.Show(request);
                    }
                    //представлять данное представление как обычно на выбранном пункте левого меню
                    else if (instanceRequest.ViewModelInstance is ZonesAndDevicesViewModel zonesAndDevicesViewModel)
                    {
                        // This is a section view: its element replaces the main content, and its
                        // view model is remembered for item requests. Example: showing
                        // ZonesAndDevicesViewModel and then WiredInputViewModel puts the zones
                        // list on screen and then selects that input inside it.
                        _mainViewModel.Content = frameworkElement;
                        _zonesAndDevicesViewModel = zonesAndDevicesViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WiredInputViewModel wiredInputViewModel)
                    {
                        // Item requests leave the main content alone. The list's SelectedItem
                        // decides what appears, not the element created above.
                        _zonesAndDevicesViewModel.SelectedItem = wiredInputViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WiredOutputViewModel wiredOutputViewModel)
                    {
                        _zonesAndDevicesViewModel.SelectedItem = wiredOutputViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WirelessInputViewModel wirelessInputViewModel)
                    {
                        _zonesAndDevicesViewModel.SelectedItem = wirelessInputViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WirelessKeypadViewModel wirelessKeypadViewModel)
                    {
                        _zonesAndDevicesViewModel.SelectedItem = wirelessKeypadViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WirelessOutputViewModel wirelessOutputViewModel)
                    {
                        _zonesAndDevicesViewModel.SelectedItem = wirelessOutputViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is RemoteControllerViewModel remoteControllerViewModel)
                    {
                        _zonesAndDevicesViewModel.SelectedItem = remoteControllerViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is SmartTagPastilleViewModel smartTagPastilleViewModel)
                    {
                        _zonesAndDevicesViewModel.SelectedItem = smartTagPastilleViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is PartitionsViewModel partitionsViewModel)
                    {
                        // Partitions follow the zones pattern, and an item request sets
                        // SelectedPartition.
                        _mainViewModel.Content = frameworkElement;
                        _partitionsViewModel = partitionsViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is PartitionViewModel partitionViewModel)
                    {
                        _partitionsViewModel.SelectedPartition = partitionViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is UsersViewModel usersViewModel)
                    {
                        _mainViewModel.Content = frameworkElement;
                        // Both admin and ordinary user requests below are routed into SelectedUser
                        // of this view model.
                        _usersViewModel = usersViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is AdminViewModel adminViewModel)
                    {
                        _usersViewModel.SelectedUser = adminViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is UserViewModel userViewModel)
                    {
                        _usersViewModel.SelectedUser = userViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is SmartHomeViewModel smartHomeViewModel)
                    {
                        // The smart home section replaces the main content, and its tabs are
                        // switched through SelectedTab by the branches below.
                        _mainViewModel.Content = frameworkElement;
                        _smartHomeViewModel = smartHomeViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is SmartHomeDevicesViewModel smartHomeDevicesViewModel)
                    {
                        // The devices tab is both selected and remembered, so that a later device
                        // request can set SelectedSmartDevice. This needs the smart home section
                        // to have been shown earlier.
                        _smartHomeViewModel.SelectedTab = smartHomeDevicesViewModel;
                        _smartDevicesViewModel = smartHomeDevicesViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is SmartDeviceViewModel smartDeviceViewModel)
                    {
                        _smartDevicesViewModel.SelectedSmartDevice = smartDeviceViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is SmartHomeRulesViewModel smartHomeRulesViewModel)
                    {
                        // The rules tab uses the same pattern: remembered for rule requests and
                        // selected as the active tab.
                        _smartHomeTriggersViewModel = smartHomeRulesViewModel;
                        _smartHomeViewModel.SelectedTab = smartHomeRulesViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is SmartHomeRuleViewModel smartHomeRuleViewModel)
                    {
                        _smartHomeTriggersViewModel.SelectedRule = smartHomeRuleViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is PartitionsTransmitterViewModel partitionsTransmitterViewModel)
                    {
                        // The transmitter partitions section mirrors the partitions section, with
                        // its own SelectedPartition for item requests.
                        _mainViewModel.Content = frameworkElement;
                        _partitionsTransmitterViewModel = partitionsTransmitterViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is PartitionTransmitterViewModel partitionTransmitterViewModel)
                    {
                        _partitionsTransmitterViewModel.SelectedPartition = partitionTransmitterViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is InputsOutputsDynamicViewModel inputsOutputsDynamicViewModel)
                    {
                        _mainViewModel.Content = frameworkElement;
                        // Both input/output sections store into the same interface field. The
                        // wired transmitter item requests below therefore select into whichever
                        // section was shown last.
                        _inputsOutputsViewModel = inputsOutputsDynamicViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is InputsOutputsTransmitterViewModel inputsOutputsTransmitterViewModel)
                    {
                        _mainViewModel.Content = frameworkElement;
                        _inputsOutputsViewModel = inputsOutputsTransmitterViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WiredInputOutputTransmitterViewModel wiredInputOutputTransmitterViewModel)
                    {
                        // This is one of three wired transmitter item branches that set
                        // SelectedItem on the shared input/output field.
                        _inputsOutputsViewModel.SelectedItem = wiredInputOutputTransmitterViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WiredInputTransmitterViewModel wiredInputTransmitterViewModel)
                    {
                        _inputsOutputsViewModel.SelectedItem = wiredInputTransmitterViewModel;
                    }
                    else if (instanceRequest.ViewModelInstance is WiredOutputTransmitterViewModel wiredOutputTransmitterViewModel)
                    {
                        _inputsOutputsViewModel.SelectedItem = wiredOutputTransmitterViewModel;
                    }
                    else
                    {
                        // Instance requests for view models not listed above are shown directly as
                        // the main content.
                        _mainViewModel.Content = frameworkElement;
                    }

                    // Instance requests finish here without calling base.Show. Placement is done
                    // entirely through the view model properties set above.
                    return Task.FromResult(true);
                }
                //Запрос не содержит экземпляра модели представления
                else
                {
                    // Without an instance, base.Show creates its own view, so the element built
                    // here is disposed first. Only MvxWpfView elements are disposed this way.
                    if (frameworkElement is MvxWpfView mvxWpfView)
                    {
                        mvxWpfView.Dispose();
                    }

                    //Покажем данное представление как обычно
                    return base.Show(request);
                }
            }
            catch (Exception ex)
            {
                // The error is logged and execution falls through to return false.
                _logger.Error("Error seen during navigation request to " + request.ViewModelType.Name + " - error " +
                             ex.ToLongString());
            }

            // This line is reached only after an exception in the try block.
            return Task.FromResult(false);
        }

        /// <summary>
        /// Classifies a created view by its attributes, including inherited ones. A dialog
        /// publishes ShowDialogMessage with the view, the hosting model (null unless the view is
        /// IHostableDialog) and the DataContext as IDialogWindow (null otherwise). A window
        /// publishes ShowWindowMessage. Any other view returns false so that Show places it. Every
        /// path completes synchronously.
        /// </summary>
        private async Task<bool> Present(FrameworkElement frameworkElement)
        {
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();

            //Достнаем диалоговый атрибут по которому определим, что frameworkElement является диалоговым представлением
            if (frameworkElement.GetType().GetCustomAttributes(typeof(DialogAttribute), true).FirstOrDefault() is DialogAttribute)
            {
                //Это диалоговое окно, в случае если оно типа IHostableDialog, то мы извлечем его модель представления HostingModel
                MvxViewModel hostingModel = (frameworkElement as IHostableDialog)?.HostingModel;

                //Приводим к IMvxView интерфейсу диалоговое окно, представленное как frameworkElement
                var view = frameworkElement as IMvxView;

                //Извлечем из диалогового окна DataContext как IDialogWindow
                Application.Core.MvvmApp.ViewModels.IDialogWindow dataContext = frameworkElement?.DataContext as Application.Core.MvvmApp.ViewModels.IDialogWindow;

                //Покажем диалоговое окно
                messenger.Publish(new ShowDialogMessage(this, view, hostingModel, dataContext));
                // The dialog check runs before the window check, so a view carrying both
                // attributes is treated as a dialog.
                return await Task.FromResult(true);
            }
            //Выполним проверку является ли представление окном
            else if (frameworkElement.GetType().GetCustomAttributes(typeof(WindowAttribute), true).FirstOrDefault() is WindowAttribute)
            {
                //Добавляем окно в лист открытых окон
                messenger.Publish(new ShowWindowMessage(this, frameworkElement));
                // The matching removal from MainWindowHelper.OpenWindows happens when a
                // CloseWindowMessage is constructed.
                return await Task.FromResult(true);
            }

            //Возможно frameworkElement является панелью для левого меню
            return await Task.FromResult(false);
        }
    }
}
