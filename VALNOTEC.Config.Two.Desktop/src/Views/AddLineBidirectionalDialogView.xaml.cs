namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that adds a line taking either role to the inputs/outputs page (AddLineBidirectionalDialogViewModel).
    /// </summary>
    public partial class AddLineBidirectionalDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddLineBidirectionalDialogView"/> class.
        /// </summary>
        public AddLineBidirectionalDialogView()
        {
            this.InitializeComponent();
        }
    }
}
