using System;
using System.Windows;
using System.Windows.Interop;

using MvvmCross;
using MvvmCross.Platforms.Wpf.Views;

using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Desktop.Utils;
using VALNOTEC.Config.Two.Desktop.Messages;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using Application.Core.Services;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// Логика взаимодействия для FirmwareUpdateDesktopView.xaml
    /// </summary>
    public partial class FirmwareUpdateDesktopView : MvxWindowHost<FirmwareUpdateDesktopViewModel>
    {
        private FirmwareUpdateDesktopViewModel _firmwareUpdateDesktopViewModel;

        public FirmwareUpdateDesktopView()
        {
            InitializeComponent();

            DialogHost = RootDialog;
            // The main window owns this window while it opens. Loaded clears the owner again, so
            // afterwards it no longer stays above the main window or minimizes with it.
            Owner = System.Windows.Application.Current.MainWindow;
            Closed += FirmwareUpdateView_Closed;
            Loaded += FirmwareUpdateView_Loaded;
        }

        private void FirmwareUpdateView_Loaded(object sender, RoutedEventArgs e)
        {
            _firmwareUpdateDesktopViewModel = DataContext as FirmwareUpdateDesktopViewModel;
            _firmwareUpdateDesktopViewModel.Closing += () => Close();

            // A retry brings this window back to the foreground.
            _firmwareUpdateDesktopViewModel.Retry += () => MainWindowHelper.SetForegroundWindow(this);

            Owner = null;
        }

        private async void FirmwareUpdateView_Closed(object sender, EventArgs e)
        {
            await _firmwareUpdateDesktopViewModel.CloseCommand();
            // The updating flag is cleared only after the view model has finished closing.
            WindowHelper.FirmwareUpdating = false;
            _messenger.Publish(new CloseWindowMessage(this, this));            
        }

        private void MvxWindowHost_DragOver(object sender, DragEventArgs e)
        {
            var result = MainWindowHelper.CheckDragDropData(e, WindowType.Firmware, out _, out _);
            e.Effects = result ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = !result;
        }

        public void MvxWindowHost_Drop(object sender, DragEventArgs e)
        {
            var windowType = WindowType.Firmware;
            var result = MainWindowHelper.CheckDragDropData(e, WindowType.Firmware, out var fileName, out windowType);

            e.Effects = result ? DragDropEffects.Copy : DragDropEffects.None;
            e.Handled = !result;

            // A dropped firmware file only fills in the path box. Nothing is loaded from it here.
            if (!string.IsNullOrEmpty(fileName) && windowType == WindowType.Firmware)
            {
                FirmwareFilePath.Text = fileName;
            }
        }
    }
}
