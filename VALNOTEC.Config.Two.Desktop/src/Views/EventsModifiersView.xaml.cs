namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// The control panel's events modifiers page (EventsModifiersViewModel).
    /// </summary>
    public partial class EventsModifiersView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="EventsModifiersView"/> class.
        /// </summary>
        public EventsModifiersView()
        {
            this.InitializeComponent();
        }
    }
}
