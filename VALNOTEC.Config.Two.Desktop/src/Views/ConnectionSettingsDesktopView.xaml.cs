namespace VALNOTEC.Config.Two.Views
{
    using System.Windows;
    using Application.Core.Models;
    using VALNOTEC.Config.Two.Core.ViewModels;
    using VALNOTEC.Config.Two.Core.Attributes;
    using MvvmCross.Platforms.Wpf.Views;
    using Resource = Application.Core.Resources.Resource;

    /// <summary>
    /// Interaction logic for ConnectionSettingsDesktopView.xaml
    /// </summary>
    [Dialog]
    public partial class ConnectionSettingsDesktopView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionSettingsDesktopView"/> class.
        /// </summary>
        public ConnectionSettingsDesktopView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        private void EditButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.ConnectionsListView.SelectedItem is ConnectionBase connection)
            {
                (this.DataContext as ConnectionSettingsBaseViewModel)?.EditConnectionCommand(connection);
            }
        }

        private void RemoveButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as ConnectionSettingsBaseViewModel)?.RemoveConnectionsCommand(this.ConnectionsListView.SelectedItems);
        }
    }
}
