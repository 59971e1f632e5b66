namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The control panel's zones and devices page (ZonesAndDevicesViewModel): the list of wired and
    /// wireless zones, outputs, keypads, remote controllers and tags, and the one picked.
    /// </summary>
    public partial class ZonesAndDevicesView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZonesAndDevicesView"/> class.
        /// </summary>
        public ZonesAndDevicesView()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the item picked in the list; the Presenter then makes it the page's selection. A
        /// selection of several items shows none.
        /// </summary>
        private void DevicesList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ((ZonesAndDevicesViewModel)this.DataContext).SetContentCommand(this.DevicesList.SelectedItems.Cast<object>().ToList());
        }

        /// <summary>
        /// Removes the selected items, after the view model's confirmation.
        /// </summary>
        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            ((ZonesAndDevicesViewModel)this.DataContext).RemoveElementsCommand(this.DevicesList.SelectedItems.Cast<object>().ToList());
        }
    }
}
