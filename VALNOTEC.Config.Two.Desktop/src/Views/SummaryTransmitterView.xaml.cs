namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's summary page (SummaryTransmitterViewModel).
    /// </summary>
    public partial class SummaryTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SummaryTransmitterView"/> class.
        /// </summary>
        public SummaryTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
