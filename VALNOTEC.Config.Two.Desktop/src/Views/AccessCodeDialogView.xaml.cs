namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// Interaction logic for AccessCodeDialogView.xaml: Setup pairs it with AccessToEmiFileDialogViewModel and
    /// AccessToModifyUsersDialogViewModel, which share its bindings.
    /// </summary>
    public partial class AccessCodeDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AccessCodeDialogView"/> class.
        /// </summary>
        public AccessCodeDialogView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
