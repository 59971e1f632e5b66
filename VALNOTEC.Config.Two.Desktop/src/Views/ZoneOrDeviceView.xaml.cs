namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// A zone or device shown inside the zones and devices page: wired and wireless inputs and outputs,
    /// wireless keypads (DeviceWithPartitionsViewModel), remote controllers and tags (mapped in Setup).
    /// </summary>
    public partial class ZoneOrDeviceView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ZoneOrDeviceView"/> class.
        /// </summary>
        public ZoneOrDeviceView()
        {
            this.InitializeComponent();
        }
    }
}
