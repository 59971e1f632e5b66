namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;

    using Application.Core.Domain.Device;

    using VALNOTEC.Config.Two.Core.ViewModels;
    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// Interaction logic for NewConfigurationView.xaml
    /// </summary>
    public partial class NewConfigurationView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="NewConfigurationView"/> class.
        /// </summary>
        public NewConfigurationView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Creates the blank configuration of the clicked model.
        /// </summary>
        private void DeviceButton_Click(object sender, RoutedEventArgs e)
        {
            ((NewConfigurationViewModel)this.DataContext).NewConfigurationCommand((IDevice)((FrameworkElement)sender).DataContext);
        }
    }
}
