using System;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.Utils;
using MvvmCross;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.Messages;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels;
using Screen = System.Windows.Forms.Screen;
using Application.Core.Domain.Monitor;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Utils;
using MaterialDesignThemes.Wpf;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// Логика взаимодействия для EventsHistoryDesktopView.xaml
    /// </summary>
    public partial class EventsHistoryDesktopView : MvxWindowHost<EventsHistoryDesktopViewModel>
    {
        private EventsHistoryViewModelBase eventsHistoryViewModel;
        private readonly IAppConfigurationService _appConfigurationService;

        public EventsHistoryDesktopView()
        {
            InitializeComponent();
            DialogHost = RootDialog;
            _appConfigurationService = Mvx.IoCProvider.GetSingleton<IAppConfigurationService>();
            
            Closed += EventsHistoryDesktopView_Closed;
            Loaded += EventsHistoryView_Loaded;

            HistoryLogList.KeyDown += (s, e) =>
            {
                if (e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    var objs = HistoryLogList.SelectedItems
                        .OfType<LogEvent>()
                        .OrderBy(ev => ev.Id)
                        .ToArray();

                    Clipboard.SetText(objs.ConcatWith("\r\n"));
                }
            };
        }

        /// <summary>
        /// The window position is written to the configuration first, then the view model is
        /// closed. Only after that is the open flag cleared and the close message sent. The
        /// configuration must be an AppConfigurationDesktop here.
        /// </summary>
        private async void EventsHistoryDesktopView_Closed(object sender, EventArgs e)
        {
            SaveConfig(_appConfigurationService.GetConfiguration() as AppConfigurationDesktop);
            await eventsHistoryViewModel.CloseCommand();
            WindowHelper.EventsHistoryOpened = false;
            _messenger.Publish(new CloseWindowMessage(this, this));
        }

        private void SearchFieldButtonClear_Click(object sender, RoutedEventArgs e)
        {
            SearchField.Clear();

            var eventArg = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Escape)
            {
                RoutedEvent = UIElement.KeyUpEvent,
                Source = e.Source
            };

            SearchField.RaiseEvent(eventArg);
            SearchField.Focus();
        }

        private void EventsHistoryView_Loaded(object sender, RoutedEventArgs e)
        {
            LoadConfig();

            // DataContext must already be an EventsHistoryViewModelBase at load, because the
            // subscriptions below use it without a null check.
            eventsHistoryViewModel = DataContext as EventsHistoryViewModelBase;
            eventsHistoryViewModel.Closing += () => Close();
            eventsHistoryViewModel.CollectionChanged += () => HistoryLogList_CollectionChanged(this, null);
                        
            HistoryLogList.SourceUpdated += HistoryLogList_CollectionChanged;
            // The list's ScrollViewer is reached only after the list itself has loaded, so the
            // scroll hook waits for that event.
            HistoryLogList.Loaded += (ss, ee) =>
            {
                HistoryLogList.ScrollViewer.ScrollChanged += HistoryLogListScrollViewer_ScrollChanged;
            };

            WindowHelper.EventsHistoryOpened = true;
        }

        private void HistoryLogListScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            // The offset moves by the same amount the content grew or shrank. For example, offset
            // 100 with 40 units added scrolls to 140.
            if (e.ExtentHeightChange != 0)
            {
                HistoryLogList.ScrollViewer.ScrollToVerticalOffset(e.VerticalOffset + e.ExtentHeightChange);
                e.Handled = true;
            }
        }

        private void HistoryLogList_CollectionChanged(object sender, RoutedEventArgs e)
        {
            HistoryLogList.ScrollIntoView(HistoryLogList.SelectedItem);
        }

        private void MvxWindowHost_DragOver(object sender, DragEventArgs e)
        {
            // Copy tells the source the drop is accepted. The event is marked handled only when
            // the data is rejected.
            var result = MainWindowHelper.CheckDragDropData(e, WindowType.History, out _, out _);
            e.Effects = result ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = !result;
        }

        public async void MvxWindowHost_Drop(object sender, DragEventArgs e)
        {
            var windowType = WindowType.History;
            // The helper reports the window type the dropped file belongs to. Only a file reported
            // as a history file is imported here.
            var result = MainWindowHelper.CheckDragDropData(e, WindowType.History, out var fileName, out windowType);

            e.Effects = result ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = !result;

            if (!string.IsNullOrEmpty(fileName) && windowType == WindowType.History)
            {
                var model = DataContext as EventsHistoryDesktopViewModel;
                var ext = Path.GetExtension(fileName).ToLower();                
                await model.ImportFromFile(fileName);
            }
        }

        private void LoadConfig()
        {
            var configurationDesktop = _appConfigurationService.GetConfiguration() as AppConfigurationDesktop;

            // Without a desktop configuration the window keeps the size and position set in XAML.
            if (configurationDesktop == null) return;

            var existing = false;
            // The saved position is used only if its top-left corner lies on a connected screen,
            // so the window never reopens off-screen. The coordinates are truncated, so a left of
            // -5.7 is tested as -5.
            foreach (var screen in Screen.AllScreens)
            {
                if (screen.Bounds.Contains((int)configurationDesktop.HistoryWindowLeft,
                    (int)configurationDesktop.HistoryWindowTop))
                {
                    existing = true;
                    break;
                }
            }

            if (existing)
            {
                Left = configurationDesktop.HistoryWindowLeft;
                Top = configurationDesktop.HistoryWindowTop;
                Width = configurationDesktop.HistoryWindowWidth;
                Height = configurationDesktop.HistoryWindowHeight;
                WindowState = configurationDesktop.HistoryWindowMaximized ? WindowState.Maximized : WindowState.Normal;
            }
            
        }

        /// <summary>
        /// This only updates the configuration object. Storing it is left to the configuration
        /// service.
        /// </summary>
        private void SaveConfig(AppConfigurationDesktop configurationDesktop)
        {
            configurationDesktop.HistoryWindowLeft = Left;
            configurationDesktop.HistoryWindowTop = Top;
            configurationDesktop.HistoryWindowWidth = Width;
            configurationDesktop.HistoryWindowHeight = Height;
            configurationDesktop.HistoryWindowMaximized = WindowState == WindowState.Maximized;
        }        
    }
}
