namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's partitions page (PartitionsTransmitterViewModel).
    /// </summary>
    public partial class PartitionsTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PartitionsTransmitterView"/> class.
        /// </summary>
        public PartitionsTransmitterView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the partition picked in the list; the Presenter then makes it the page's selection.
        /// </summary>
        private void PartitionsList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((PartitionsTransmitterViewModel)this.DataContext).SetContentCommand(((ListView)sender).SelectedItem);
        }
    }
}
