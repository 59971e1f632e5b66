namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's Ethernet channel page (EthernetTransmitterViewModel); Setup maps WifiTransmitterViewModel, which has the same groups, to it.
    /// </summary>
    public partial class EthernetTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EthernetTransmitterView"/> class.
        /// </summary>
        public EthernetTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
