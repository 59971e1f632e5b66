namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// Interaction logic for ConnectionChannelsView.xaml: Setup pairs it with ConnectionChannelsBaseViewModel, so
    /// it serves the control panels' and the transmitters' channel dialogs.
    /// </summary>
    public partial class ConnectionChannelsView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionChannelsView"/> class.
        /// </summary>
        public ConnectionChannelsView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
