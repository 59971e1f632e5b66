namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeDesktopView.xaml: the smart-home page of a CPX300W. Its view model
    /// selects a tab when the view loads.
    /// </summary>
    public partial class SmartHomeDesktopView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeDesktopView"/> class.
        /// </summary>
        public SmartHomeDesktopView()
        {
            // Builds the view from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
