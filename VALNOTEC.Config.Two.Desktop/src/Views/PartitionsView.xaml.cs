namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;
    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The control panel's partitions page (PartitionsViewModel).
    /// </summary>
    public partial class PartitionsView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionsView"/> class.
        /// </summary>
        public PartitionsView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the partition picked in the list (none when several are picked); the Presenter then
        /// makes it the page's selection.
        /// </summary>
        private void PartitionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((PartitionsViewModel)this.DataContext).SetContentCommand(this.PartitionsList.SelectedItems);
        }

        /// <summary>
        /// Removes the selected partitions, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ((PartitionsViewModel)this.DataContext).RemovePartitionsCommand(this.PartitionsList.SelectedItems);
        }
    }
}
