namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

    #endregion

    /// <summary>
    /// The dialog that adds a zone or a device to the control panel (AddZoneOrDeviceDialogDesktopViewModel).
    /// </summary>
    public partial class AddZoneOrDeviceDialogDesktopView : HostableDialogView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddZoneOrDeviceDialogDesktopView"/> class.
        /// </summary>
        public AddZoneOrDeviceDialogDesktopView()
        {
            this.InitializeComponent();
        }
    }
}
