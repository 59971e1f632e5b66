namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's cellular network channel page (CellularNetworkTransmitterViewModel).
    /// </summary>
    public partial class CellularNetworkTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CellularNetworkTransmitterView"/> class.
        /// </summary>
        public CellularNetworkTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
