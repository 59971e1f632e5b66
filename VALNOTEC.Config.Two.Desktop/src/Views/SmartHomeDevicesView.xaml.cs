namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeDevicesView.xaml: the devices tab of the smart-home page.
    /// </summary>
    public partial class SmartHomeDevicesView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeDevicesView"/> class.
        /// </summary>
        public SmartHomeDevicesView()
        {
            // Builds the view from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the picked device: the view model navigates to it and the presenter selects it.
        /// </summary>
        private void SmartDevicesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as SmartHomeDevicesViewModel)?.SetContentCommand(this.SmartDevicesListBox.SelectedItems);
        }
    }
}
