using System;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using Application.Core.DataContext;
using Application.Core.Models;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using Application.Core.Desktop.Utils;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Interfaces.TextBoxes.Password;
using Application.Core.Desktop.Behaviors;
using WindowsInput;
using WindowsInput.Native;
using System.Threading.Tasks;
using Application.Core.Desktop.Controls;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.Utils;
using VALNOTEC.Config.Two.Desktop.Views;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels.MainMenuItems;
using VALNOTEC.Config.Two.Core.Enums;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.ControlPanelStatusViewModels;
using MaterialDesignThemes.Wpf;
using NLog;

namespace VALNOTEC.Config.Two.Desktop
{
    public partial class MainWindow : MvxWindow
    {
        #region Fields

        private readonly IMvxMessenger _messenger;
        private readonly IConfigurationService _configurationService;
        private IMvxNavigationService _navigationService;
        private IDataContext _dataContext;

        private MainViewModel _context;
        private MainView _mainView;

        #endregion Fields
        public MainWindow()
        {
            SvgImageFactory.GetAllResources();

            InitializeComponent();

            ValidatorAssistant.ValidationFailed += OnValidationFailed;
            ValidatorAssistant.FocusedOnSavingItem += FocusedOnSavingItem;
            SearchAssistant.SearchAction += OnSearch;

            SizeChanged += (s, e) => MainWindowHelper.RaiseOnWindowResized(this);
            LocationChanged += (s, e) => MainWindowHelper.RaiseOnWindowMoved(this);

            // Other code looks windows up in this list, as OnClosing does for the control panel
            // window.
            MainWindowHelper.OpenWindows.Add(this);

            _configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            OnTitleChanged(_configurationService.GetConfigurationTitle());
                        
            _messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            // A strong reference keeps the subscription alive even though the returned token is
            // not stored.
            _messenger.Subscribe<UpdateTitleMessage>(OnTitleChangedMessage, MvxReference.Strong);
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            _mainView = Content as MainView;
            _context = _mainView.DataContext as MainViewModel;
            _navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            _dataContext = Mvx.IoCProvider.Resolve<IDataContext>();

            // Subscribed here rather than in the constructor because the handler needs _mainView
            // and _context, which are only set above.
            SizeChanged += MainWindow_SizeChanged;
        }

        private void MainWindow_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (WindowHelper.InStartView)
                return;

            if (e.NewSize.Width < 1000)
            {
                // Record whether the menu was shown only when entering the forced-hidden state.
                // Later resize events below 1000 would otherwise overwrite it with the already
                // hidden state.
                if (!_context.ForceLeftMenuHidden)
                    _context.WasMenuShownOnForceHide = !_context.TabsHidden;

                _context.ForceLeftMenuHidden = true;

                if (!_context.TabsHidden)
                {
                    // An open menu is closed through its own button before the button is disabled.
                    BehaviorHelper.ActivateButton(_mainView.LeftMenuButton);
                }

                _mainView.LeftMenuButton.IsEnabled = false;
            }
            else
            {
                _mainView.LeftMenuButton.IsEnabled = true;

                // Restore the menu only when leaving the forced state, and only if it was open
                // when that state began.
                if (_context.ForceLeftMenuHidden)
                {
                    _context.ForceLeftMenuHidden = false;

                    if (_context.WasMenuShownOnForceHide)
                        BehaviorHelper.ActivateButton(_mainView.LeftMenuButton);
                }
                else
                    _context.ForceLeftMenuHidden = false;
            }
        }

        private async void OnValidationFailed()
        {
            // The delay runs on a pool thread so the UI keeps updating. The continuation resumes
            // on the UI thread before the visual tree is searched.
            await Task.Run(() => Thread.Sleep(500));

            var passwordContainers = BehaviorHelper.VisualChildrenSearch<TextControlBase>(this);

            if (ValidatorAssistant.FirstWrongField is TextListItemModel || ValidatorAssistant.FirstWrongField is PasswordTextListItemModel)
            {
                var firstWrongFieldElement = passwordContainers.FirstOrDefault(e => ((e as FrameworkElement).DataContext == ValidatorAssistant.FirstWrongField));
                firstWrongFieldElement?.Focus();
                // Selecting the text lets typing replace the rejected value.
                BehaviorHelper.VisualDownwardSearch<TextBox>(firstWrongFieldElement)?.SelectAll();

                if (ValidatorAssistant.FirstWrongField is PasswordTextListItemModel)
                {
                    ValidatorAssistant.SkipNextErrorInfo = true;

                    var passwordBox = BehaviorHelper.VisualDownwardSearch<PasswordBox>(firstWrongFieldElement);
                    passwordBox?.Focus();
                    passwordBox?.SelectAll();
                }
            }
        }

        private bool FocusedOnSavingItem(object dataContext)
        {
            MenuItemModel menuItem = dataContext as MenuItemModel;

            // True only for menu items whose content writes or saves the configuration.
            return menuItem?.Content is WriteConfigurationDialogViewModel || menuItem?.Content is ISaveConfigurationViewModel;
        }

        private async void OnSearch()
        {
            // Search result tabs get a shorter wait, 300 ms instead of 500 ms.
            int waitTime = SearchAssistant.SearchedElement.ViewModel is ISearchResultTabViewModel ? 300 : 500;
            await Task.Run(() => Thread.Sleep(waitTime));
            Logger logger = LogManager.GetCurrentClassLogger();

            var listViews = this.VisualChildrenSearch<ListBox>();
            ListBox selectedListView = null;
            int? selectedItemIndex = null;

            if (SearchAssistant.SearchedElement.Item != null)
            {
                selectedListView = listViews?.FirstOrDefault(e => e.Items.Contains(SearchAssistant.SearchedElement.Item));
                selectedItemIndex = selectedListView?.Items.IndexOf(SearchAssistant.SearchedElement.Item);
            }
            else if (SearchAssistant.SearchedElement.SubViewModel != null)
            {
                selectedListView = listViews?.FirstOrDefault(e => e.Items.Contains(SearchAssistant.SearchedElement.SubViewModel));
                selectedItemIndex = selectedListView?.Items.IndexOf(SearchAssistant.SearchedElement.SubViewModel);
            }

            // Null when nothing was searched or no list box holds the searched object.
            if (selectedItemIndex == null)
                return;

            // The container is null while the item has not been generated, for example when it is
            // scrolled out of a virtualized list.
            ListViewItem selectedListItemContainer = (ListViewItem)selectedListView.ItemContainerGenerator.ContainerFromIndex(selectedItemIndex.Value);

            if (selectedListItemContainer == null)
            {
                try
                {
                    selectedListView.SelectedItem = selectedListView.Items.GetItemAt(selectedItemIndex.Value);
                    // Scroll to the top first, then to the selection. The 50 ms wait lets the
                    // container be generated. Any exception is swallowed, leaving the container
                    // null, and that case is logged below.
                    selectedListView.ScrollIntoView(selectedListView.Items[0]);
                    selectedListView.ScrollIntoView(selectedListView.SelectedItem);
                    await Task.Run(() => Thread.Sleep(50));
                    selectedListItemContainer = (ListViewItem)selectedListView.ItemContainerGenerator.ContainerFromIndex(selectedItemIndex.Value);
                }
                catch { }

                if (selectedListItemContainer == null)
                {
                    logger.Error("Searching item not found");
                    return;
                }
            }

            try
            {
                selectedListItemContainer.Focus();
            }
            catch (Exception ce)
            {
                logger.Error($"Cannot set focus {ce}");
            }

            if (selectedListItemContainer.Content is ListItemModel) 
            {
                await Task.Run(() => Thread.Sleep(200));

                // For list item models a simulated Tab moves focus from the item container onward.
                // Other content gets a synthetic left mouse down with the list box as source.
                InputSimulator inputSimulator = new();
                inputSimulator.Keyboard.KeyPress(VirtualKeyCode.TAB);
            }
            else
            {
                var mouseEvent = new MouseButtonEventArgs(Mouse.PrimaryDevice, 0, MouseButton.Left)
                {
                    RoutedEvent = MouseDownEvent,
                    Source = selectedListView,
                };

                selectedListItemContainer.RaiseEvent(mouseEvent);
            }
        }

        private void OnTitleChangedMessage(UpdateTitleMessage message)
        {
            OnTitleChanged(message.ConfigurationTitle);
        }

        private void OnTitleChanged(ConfigurationTitle configurationTitle)
        {
            // A title "A" with description "B" gives "A - B - " followed by the application name.
            this.Title = configurationTitle == null ? Constants.AppName : $"{configurationTitle.Title} - {configurationTitle.Description} - {Constants.AppName}";
        }

        protected override async void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // These run before any question, so they happen even when closing is later cancelled.
            Mvx.IoCProvider.Resolve<IAppConfigurationService>().SaveConfiguration();
            _context.OpenedViewUpdateContext(validates: false);

            if (!WindowHelper.InStartView)
            {
                WhatWasChangedModel whatWasChanged = _configurationService.GetWhatWasChanged(_dataContext.FileContext, _dataContext.CurrentContext);

                if (whatWasChanged.DetectorsGroup || whatWasChanged.SystemConfiguration || whatWasChanged.UsersGroup || whatWasChanged.SmartDevices)
                {
                    ConfirmationDialogViewModel question = DialogAssistant.AskUser(DialogType.ConfigurationParametersChanged, null);
                    // Cancel must be set before the first await. OnClosing returns to WPF at that
                    // point, and the close is decided then. The window therefore stays open, and
                    // on confirmation Shutdown ends the application instead.
                    e.Cancel = true;

                    if (await _navigationService.Navigate(question) == Application.Core.MvvmApp.Utils.DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        _messenger.Publish(new CloseApplicationMessage(this));
                        System.Windows.Application.Current.Shutdown();
                        return;
                    }
                }

                ControlPanelViewModel controlPanelViewModel = MainWindowHelper.OpenWindows.FirstOrDefault(w => w is ControlPanelView)?.ViewModel as ControlPanelViewModel;
                ControlPanelLogDesktopViewModel controlPanelLogDesktopViewModel = controlPanelViewModel?.LogViewModel as ControlPanelLogDesktopViewModel;

                // The question is asked only when a control panel log view model exists, file
                // logging is not off and the connection is not off.
                if (controlPanelLogDesktopViewModel is not null 
                    && controlPanelLogDesktopViewModel?.IsFileLogging != false
                    && controlPanelViewModel?.IsConnectionStarted != false)
                {
                    ConfirmationDialogViewModel question = DialogAssistant.AskUser(DialogType.StopControlPanelBeforSaveEvents, null);
                    e.Cancel = true;

                    if (await _navigationService.Navigate(question) == Application.Core.MvvmApp.Utils.DialogResult.Cancel)
                    {
                        e.Cancel = true;
                        return;
                    }
                    else
                    {
                        _messenger.Publish(new CloseApplicationMessage(this));
                        System.Windows.Application.Current.Shutdown();
                    }
                }
            }
        }

        private async void MainWindow_Drop(object sender, DragEventArgs e)
        {
            var checkIfValid = MainWindowHelper.CheckDragDropData(e, WindowType.Main, out var filePath, out var targetWindowType);

            e.Effects = checkIfValid ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = !checkIfValid;

            // An empty path means there is nothing to open, whether or not the drop was valid.
            if (string.IsNullOrEmpty(filePath))
                return;

            switch (targetWindowType)
            {
                case WindowType.Main:
                    // Loading stops if the current configuration may not be replaced.
                    if (!await _context.CanLoadNewConfig())
                        return;

                    await ((OpenConfigurationDesktopViewModel)Mvx.IoCProvider.Resolve<IOpenConfigurationViewModel>()).LoadConfiguration(filePath, null);
                    break;
                case WindowType.History:
                    // The matching tab is opened first, then the drop is forwarded to the open
                    // window of that type, if there is one.
                    _context.SetContentCommand(_context.RightMenuTabs.First(el => el.Content is IEventsHistoryViewModel));
                    (MainWindowHelper.OpenWindows.FirstOrDefault(w => w is EventsHistoryDesktopView) as EventsHistoryDesktopView)?.MvxWindowHost_Drop(this, e);
                    break;
                case WindowType.Firmware:
                    _context.SetContentCommand(_context.RightMenuTabs.First(el => el.Content is IFirmwareUpdateViewModel));
                    (MainWindowHelper.OpenWindows.FirstOrDefault(w => w is FirmwareUpdateDesktopView) as FirmwareUpdateDesktopView)?.MvxWindowHost_Drop(this, e);
                    break;
            }
        }

        private void MainWindow_DragOver(object sender, DragEventArgs e)
        {
            var checkIfValid = MainWindowHelper.CheckDragDropData(e, WindowType.Main, out _, out _);

            e.Effects = checkIfValid ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = !checkIfValid;
        }

        private void MainWindow_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Ctrl alone with another key counts. Ctrl+Shift+S is ignored, and so is pressing
            // Ctrl by itself.
            if ((!e.KeyboardDevice.IsKeyDown(Key.RightCtrl) && !e.KeyboardDevice.IsKeyDown(Key.LeftCtrl))
                || e.KeyboardDevice.Modifiers != ModifierKeys.Control
                || e.Key == Key.RightCtrl
                || e.Key == Key.LeftCtrl)
                return;

            // Key names are used as they are, so Ctrl+1 gives "Ctrl+D1".
            string shortcutString = $"Ctrl+{e.Key}";

            if (shortcutString == "Ctrl+F")
            {
                FocusOnSearchField();
                e.Handled = true;
                return;
            }

            var menuItem = _context.RightMenuTabs.OfType<MenuItemModel>().FirstOrDefault(el => el.Shortcut != null && el.Shortcut.Equals(shortcutString, StringComparison.OrdinalIgnoreCase));

            if (menuItem == null)
                return;
            if (menuItem.DisabledInStartView && WindowHelper.InStartView)
                return;
            // Shortcuts do nothing while a modal dialog is open.
            if (ModalWindowHelper.OpenedDialogs.Any())
                return;

            // Switching content by shortcut does not move keyboard focus, so a
            // PreviewLostKeyboardFocus is raised by hand for a focused password field. For saving
            // items, the new focus is a placeholder element carrying the menu item and the
            // "shortcut" tag.
            if (e.OriginalSource is Control control && control.DataContext is PasswordTextListItemModel)
            {
                var focused = FocusedOnSavingItem(menuItem) ? new FrameworkElement() { DataContext = menuItem, Tag = "shortcut" } : e.Source as IInputElement;
                var args = new KeyboardFocusChangedEventArgs(e.KeyboardDevice, e.Timestamp, e.OriginalSource as IInputElement, focused)
                {
                    RoutedEvent = PreviewLostKeyboardFocusEvent,
                    Source = e.OriginalSource,
                };

                (e.OriginalSource as UIElement).RaiseEvent(args);
            }

            _context.SetContentCommand(menuItem);
            e.Handled = true;
        }

        private void MvxWindow_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                FocusOnSearchField();
                e.Handled = true;
            }
        }

        private void FocusOnSearchField()
        {
            // The last TextBox inside the last ColorZone is taken as the search field. Last throws
            // if either search finds nothing.
            var search = this.VisualChildrenSearch<ColorZone>()
                .Last()
                .VisualChildrenSearch<TextBox>()
                .Last();
            search.Focus();
            // Focus sets logical focus, and Keyboard.Focus also gives the box keyboard focus.
            Keyboard.Focus(search);
        }
    }
}
