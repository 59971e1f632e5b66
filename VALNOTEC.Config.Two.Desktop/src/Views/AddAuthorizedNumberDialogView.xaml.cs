namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that adds or edits an authorized phone number of a control panel or transmitter (AddAuthorizedNumberDialogViewModel).
    /// </summary>
    public partial class AddAuthorizedNumberDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddAuthorizedNumberDialogView"/> class.
        /// </summary>
        public AddAuthorizedNumberDialogView()
        {
            this.InitializeComponent();
        }
    }
}
