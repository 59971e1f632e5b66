namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's phone line page (PhoneLineViewModel).
    /// </summary>
    public partial class PhoneLineView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="PhoneLineView"/> class.
        /// </summary>
        public PhoneLineView()
        {
            this.InitializeComponent();
        }
    }
}
