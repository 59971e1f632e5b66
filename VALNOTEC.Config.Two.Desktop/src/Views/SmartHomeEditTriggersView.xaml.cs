namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;

    using VALNOTEC.Config.Two.Core.Attributes;
    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeEditTriggersView.xaml
    /// </summary>
    [Dialog]
    public partial class SmartHomeEditTriggersView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeEditTriggersView"/> class.
        /// </summary>
        public SmartHomeEditTriggersView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        private void RemoveTimetablesButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SmartHomeEditTriggersViewModel)?.RemoveTimetablesCommand(this.TimetablesListBox.SelectedItems);
        }
    }
}
