namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that picks the devices of a partition (AddDeviceToPartitionViewModel, control panel and transmitter) or of a user (AddDeviceToUserViewModel, through Setup's map).
    /// </summary>
    public partial class AddDeviceToPartitionView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddDeviceToPartitionView"/> class.
        /// </summary>
        public AddDeviceToPartitionView()
        {
            this.InitializeComponent();
        }
    }
}
