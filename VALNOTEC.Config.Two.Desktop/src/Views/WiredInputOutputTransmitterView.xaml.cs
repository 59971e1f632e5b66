namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// A transmitter line that takes either role, shown inside the inputs/outputs page (WiredInputOutputTransmitterViewModel).
    /// </summary>
    public partial class WiredInputOutputTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="WiredInputOutputTransmitterView"/> class.
        /// </summary>
        public WiredInputOutputTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
