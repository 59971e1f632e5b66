namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter settings page (TransmitterSettingsViewModel).
    /// </summary>
    public partial class TransmitterSettingsView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransmitterSettingsView"/> class.
        /// </summary>
        public TransmitterSettingsView()
        {
            this.InitializeComponent();
        }
    }
}
