namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that adds or edits an SMS forwarding of a control panel or transmitter (AddSmsForwardDialogViewModel).
    /// </summary>
    public partial class AddSmsForwardDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddSmsForwardDialogView"/> class.
        /// </summary>
        public AddSmsForwardDialogView()
        {
            this.InitializeComponent();
        }
    }
}
