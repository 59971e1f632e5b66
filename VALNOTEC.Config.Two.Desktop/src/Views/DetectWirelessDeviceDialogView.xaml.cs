namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that learns wireless devices by radio (DetectWirelessDeviceDialogViewModel).
    /// </summary>
    public partial class DetectWirelessDeviceDialogView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="DetectWirelessDeviceDialogView"/> class.
        /// </summary>
        public DetectWirelessDeviceDialogView()
        {
            this.InitializeComponent();
        }
    }
}
