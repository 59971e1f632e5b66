namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter settings page (ControlPanelSettingsViewModel).
    /// </summary>
    public partial class ControlPanelSettingsView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ControlPanelSettingsView"/> class.
        /// </summary>
        public ControlPanelSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
