namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeRuleView.xaml: one smart-home rule.
    /// </summary>
    public partial class SmartHomeRuleView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeRuleView"/> class.
        /// </summary>
        public SmartHomeRuleView()
        {
            // Builds the view from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        private void RemoveTriggersButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SmartHomeRuleViewModel)?.RemoveTriggersCommand(this.TriggersListBox.SelectedItems);
        }

        private void EditActionButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SmartHomeRuleViewModel)?.EditActionCommand(this.ActionsListBox.SelectedItems);
        }

        private void RemoveActionsButton_Click(object sender, RoutedEventArgs e)
        {
            (this.DataContext as SmartHomeRuleViewModel)?.RemoveActionsCommand(this.ActionsListBox.SelectedItems);
        }
    }
}
