namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// Interaction logic for RestoreDefaultsDialogView.xaml
    /// </summary>
    public partial class RestoreDefaultsDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RestoreDefaultsDialogView"/> class.
        /// </summary>
        public RestoreDefaultsDialogView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
