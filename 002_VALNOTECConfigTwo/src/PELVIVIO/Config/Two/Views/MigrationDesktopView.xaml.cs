namespace PELVIVIO.Config.Two.Views
{
    #region Usings

    using VALNOTEC.Config.Two.Core.Attributes;
    using MvvmCross.Platforms.Wpf.Views;
    using Application.Core.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for MigrationDesktopView.xaml
    /// </summary>
    [Dialog]
    public partial class MigrationDesktopView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="MigrationDesktopView"/> class.
        /// </summary>
        public MigrationDesktopView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
