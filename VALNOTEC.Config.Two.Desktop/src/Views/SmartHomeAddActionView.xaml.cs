namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;

    using VALNOTEC.Config.Two.Core.Attributes;
    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeAddActionView.xaml
    /// </summary>
    [Dialog]
    public partial class SmartHomeAddActionView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeAddActionView"/> class.
        /// </summary>
        public SmartHomeAddActionView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Picks the device of the clicked button; the view model then asks for its parameters.
        /// </summary>
        private void SmartDeviceButton_Click(object sender, RoutedEventArgs e)
        {
            var smartDevice = ((FrameworkElement)sender).DataContext as SmartDeviceViewModel;
            (this.DataContext as SmartHomeAddActionViewModel)?.ChangeSelectedItem(smartDevice);
        }
    }
}
