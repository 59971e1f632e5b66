using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VALNOTEC.Config.Two.Core.ViewModels;
using Application.Core.Utils;
using NLog;
using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// Логика взаимодействия для ControlPanelLogView.xaml
    /// </summary>
    public partial class ControlPanelLogView : MvxWpfView
    {
        private readonly Logger _logger = LogManager.GetCurrentClassLogger();
        private ControlPanelLogBaseViewModel controlPanelLogViewModel;
        
        public ControlPanelLogView()
        {
            InitializeComponent();

            LogList.KeyDown += (s, e) =>
            {
                if (e.Key == Key.C && e.KeyboardDevice.Modifiers == ModifierKeys.Control)
                {
                    // Selected items come back in the order they were clicked. Sorting by Id
                    // copies them in log order, and items that are not LogEvent are skipped.
                    var objs = LogList.SelectedItems
                        .OfType<Application.Core.Domain.Monitor.LogEvent>()
                        .ToArray()
                        .OrderBy(ev => ev.Id)
                        .ToArray();

                    Clipboard.SetText(objs.ConcatWith("\r\n"));
                }
            };

            LogList.Loaded += LogList_Loaded;
            LogList.Unloaded += LogList_Unloaded;
        }

        private void SearchFieldButtonClear_Click(object sender, RoutedEventArgs e)
        {
            SearchField.Clear();

            // Clearing the text raises no key event by itself. This synthetic Escape key-up makes
            // handlers listening for Escape on the field run as if the key were pressed.
            var eventArg = new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Escape)
            {
                RoutedEvent = UIElement.KeyUpEvent,
                Source = e.Source
            };

            SearchField.RaiseEvent(eventArg);
            SearchField.Focus();
        }
        
        private void LogList_Loaded(object sender, RoutedEventArgs e)
        {
            // DataContext must already be a ControlPanelLogBaseViewModel when the list loads,
            // because the subscription below uses it without a null check.
            controlPanelLogViewModel = DataContext as ControlPanelLogBaseViewModel;

            // The auto-scroll hooks are attached only when the list exposes a ScrollViewer.
            if (LogList.ScrollViewer != null)
            {
                // Any manual wheel or scroll-bar movement turns auto-scroll off, so the user keeps
                // the position they chose.
                LogList.ScrollViewer.PreviewMouseWheel += LogList_ManualScroll;

                LogList.Scroll.Scroll += LogList_ManualScroll;

                LogList.ScrollViewer.ScrollChanged += LogListScrollViewer_ScrollChanged;
                AutoScrollChecker.Checked += AutoScrollChecker_Checked;
                // Checked fires only on a change. A box that is already checked at load needs the
                // jump to the bottom done here.
                if (AutoScrollChecker.IsChecked == true) AutoScrollChecker_Checked(this, e);
                
            }

            controlPanelLogViewModel.CollectionChanged += ViewModel_CollectionChanged;
            LogList.SourceUpdated += LogList_CollectionChanged;            
        }

        private void LogList_Unloaded(object sender, RoutedEventArgs e)
        {
            if (LogList.ScrollViewer != null)
            {
                LogList.ScrollViewer.PreviewMouseWheel -= LogList_ManualScroll;
                LogList.Scroll.Scroll -= LogList_ManualScroll;
                LogList.ScrollViewer.ScrollChanged -= LogListScrollViewer_ScrollChanged;
            }

            AutoScrollChecker.Checked -= AutoScrollChecker_Checked;
            if (controlPanelLogViewModel != null)
                controlPanelLogViewModel.CollectionChanged -= ViewModel_CollectionChanged;
            LogList.SourceUpdated -= LogList_CollectionChanged;
        }

        private void LogList_ManualScroll(object sender, System.EventArgs e)
        {
            AutoScrollChecker.IsChecked = false;
        }

        private void ViewModel_CollectionChanged()
        {
            LogList_CollectionChanged(this, null);
        }

        private void AutoScrollChecker_Checked(object sender, RoutedEventArgs e)
        {
            LogList.ScrollViewer.ScrollToVerticalOffset(LogList.ScrollViewer.ExtentHeight);
        }

        private void LogListScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
        {
            if (AutoScrollChecker.IsChecked == false) 
            {
                e.Handled = true;
                return;
            }
            
            // Only a change in content height moves the view to the bottom. A user scroll alone
            // does not.
            if (e.ExtentHeightChange != 0)
            {
                LogList.ScrollViewer.ScrollToVerticalOffset(LogList.ScrollViewer.ExtentHeight);
            }
        }

        /// <summary>
        /// Bringing the selected item into view also turns auto-scroll off, so the next growth does
        /// not pull the view away from it.
        /// </summary>
        private void LogList_CollectionChanged(object sender, RoutedEventArgs e)
        {
            LogList.ScrollIntoView(LogList.SelectedItem);
            AutoScrollChecker.IsChecked = false;
        }
    }
}
