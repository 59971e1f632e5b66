namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Input;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The administrator or a user, shown inside the users page (UserBaseViewModel, and through the
    /// lookup's base walk AdminViewModel and UserViewModel).
    /// </summary>
    public partial class UserBaseView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UserBaseView"/> class.
        /// </summary>
        public UserBaseView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Takes the selected devices from the user, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ((UserBaseViewModel)this.DataContext).RemoveDevicesCommand(this.DevicesList.SelectedItems);
        }

        /// <summary>
        /// Opens the double-clicked device on the zones and devices page.
        /// </summary>
        private void DevicesList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((UserBaseViewModel)this.DataContext).NavigateConnectedDeviceCommand(this.DevicesList.SelectedItem);
        }
    }
}
