namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The transmitter's RS-232 page (Rs232ViewModel).
    /// </summary>
    public partial class Rs232View : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="Rs232View"/> class.
        /// </summary>
        public Rs232View()
        {
            this.InitializeComponent();
        }
    }
}
