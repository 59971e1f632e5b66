namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// A transmitter's wired output, shown inside the inputs/outputs page or its line (WiredOutputTransmitterViewModel).
    /// </summary>
    public partial class WiredOutputTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WiredOutputTransmitterView"/> class.
        /// </summary>
        public WiredOutputTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
