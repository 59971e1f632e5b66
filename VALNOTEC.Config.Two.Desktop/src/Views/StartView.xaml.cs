namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using System.Windows;

    using VALNOTEC.Config.Two.Core.ViewModels;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for StartView.xaml
    /// </summary>
    public partial class StartView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="StartView"/> class.
        /// </summary>
        public StartView()
        {
            // Builds the start screen from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }

        /// <summary>
        /// Hands the clicked button's model to the view model, which opens the matching right-menu item.
        /// </summary>
        private void StartButton_Click(object sender, RoutedEventArgs e)
        {
            ((StartViewModel)this.DataContext).StartButtonCommand((StartViewButtonModel)((FrameworkElement)sender).DataContext);
        }
    }
}
