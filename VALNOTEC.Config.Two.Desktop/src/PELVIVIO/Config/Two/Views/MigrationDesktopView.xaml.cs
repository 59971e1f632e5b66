namespace PELVIVIO.Config.Two.Views
{
    #region Usings

    using System.Windows.Controls;
    using VALNOTEC.Config.Two.Core.Attributes;
    using MvvmCross.Platforms.Wpf.Views;
    using Application.Core.Domain.Device;
    using VALNOTEC.Config.Two.Core.ViewModels;
    using Application.Core.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for MigrationDesktopView.xaml
    /// </summary>
    [Dialog]
    public partial class MigrationDesktopView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationDesktopView"/> class.
        /// </summary>
        public MigrationDesktopView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// The device chosen in the list is the migration's target.
        /// </summary>
        private void DevicesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as MigrationBaseViewModel)?.SetTargetDeviceCommand(((ListBox)sender).SelectedItem as IDevice);
        }
    }
}
