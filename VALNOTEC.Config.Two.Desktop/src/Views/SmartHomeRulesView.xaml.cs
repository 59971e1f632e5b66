namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows.Controls;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeRulesView.xaml: the rules tab of the smart-home page.
    /// </summary>
    public partial class SmartHomeRulesView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeRulesView"/> class.
        /// </summary>
        public SmartHomeRulesView()
        {
            // Builds the view from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Opens the picked rule: the view model navigates to it and the presenter selects it.
        /// </summary>
        private void RulesListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            (this.DataContext as SmartHomeRulesViewModel)?.SetContentCommand(this.RulesListBox.SelectedItems);
        }
    }
}
