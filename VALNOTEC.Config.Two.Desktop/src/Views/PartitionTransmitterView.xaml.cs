namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Input;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// A transmitter partition, shown inside the partitions page (PartitionTransmitterViewModel).
    /// </summary>
    public partial class PartitionTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionTransmitterView"/> class.
        /// </summary>
        public PartitionTransmitterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Takes the selected inputs out of the partition, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ((PartitionTransmitterViewModel)this.DataContext).RemoveWiredInputsCommand(this.InputsList.SelectedItems);
        }

        /// <summary>
        /// Opens the double-clicked input on the inputs/outputs page.
        /// </summary>
        private void InputsList_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            ((PartitionTransmitterViewModel)this.DataContext).NavigateConnectedDeviceCommand(this.InputsList.SelectedItem);
        }
    }
}
