namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// A transmitter's wired input, shown inside the inputs/outputs page or its line (WiredInputTransmitterViewModel).
    /// </summary>
    public partial class WiredInputTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WiredInputTransmitterView"/> class.
        /// </summary>
        public WiredInputTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
