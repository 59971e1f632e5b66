namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's SMS mode channel page (SmsModeTransmitterViewModel).
    /// </summary>
    public partial class SmsModeTransmitterView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmsModeTransmitterView"/> class.
        /// </summary>
        public SmsModeTransmitterView()
        {
            this.InitializeComponent();
        }
    }
}
