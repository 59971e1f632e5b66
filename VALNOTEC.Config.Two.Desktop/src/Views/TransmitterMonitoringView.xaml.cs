namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's monitoring events pages; Setup maps TransmitterMonitoringViewModelBase (TCP/IP and SMS monitoring), DescriptionOfEventsViewModel and MonitoringAdvancedViewModel to it.
    /// </summary>
    public partial class TransmitterMonitoringView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TransmitterMonitoringView"/> class.
        /// </summary>
        public TransmitterMonitoringView()
        {
            this.InitializeComponent();
        }
    }
}
