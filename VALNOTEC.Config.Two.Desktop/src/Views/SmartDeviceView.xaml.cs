namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartDeviceView.xaml: one smart device; serves every device kind through its
    /// base view model.
    /// </summary>
    public partial class SmartDeviceView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartDeviceView"/> class.
        /// </summary>
        public SmartDeviceView()
        {
            // Builds the view from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
