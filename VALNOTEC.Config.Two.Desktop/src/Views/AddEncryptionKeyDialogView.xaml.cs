namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that takes an encryption key (AddEncryptionKeyDialogViewModel), opened by the control
    /// panel's monitoring pages and by the transmitter's settings and monitoring pages.
    /// </summary>
    public partial class AddEncryptionKeyDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddEncryptionKeyDialogView"/> class.
        /// </summary>
        public AddEncryptionKeyDialogView()
        {
            this.InitializeComponent();
        }
    }
}
