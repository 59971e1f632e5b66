namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// Interaction logic for WriteConfigurationDialogView.xaml
    /// </summary>
    public partial class WriteConfigurationDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WriteConfigurationDialogView"/> class.
        /// </summary>
        public WriteConfigurationDialogView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
