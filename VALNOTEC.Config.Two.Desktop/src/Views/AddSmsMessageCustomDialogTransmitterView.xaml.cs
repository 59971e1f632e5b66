namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that adds or edits a transmitter's custom SMS message (AddSmsMessageCustomDialogTransmitterViewModel),
    /// and through Setup's map a control panel's (AddSmsMessageCustomDialogViewModel, the same bindings).
    /// </summary>
    public partial class AddSmsMessageCustomDialogTransmitterView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddSmsMessageCustomDialogTransmitterView"/> class.
        /// </summary>
        public AddSmsMessageCustomDialogTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
