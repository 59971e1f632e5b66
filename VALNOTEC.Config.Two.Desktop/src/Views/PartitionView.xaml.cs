namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Input;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// A control panel partition, shown inside the partitions page (PartitionViewModel).
    /// </summary>
    public partial class PartitionView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionView"/> class.
        /// </summary>
        public PartitionView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Takes the selected devices out of the partition, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ((PartitionViewModel)this.DataContext).RemoveDevicesCommand(this.DevicesList.SelectedItems);
        }

        /// <summary>
        /// Opens the double-clicked device on the zones and devices page.
        /// </summary>
        private void DevicesList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((PartitionViewModel)this.DataContext).NavigateConnectedDeviceCommand(this.DevicesList.SelectedItem);
        }
    }
}
