namespace VALNOTEC.Config.Two.Views
{
    using VALNOTEC.Config.Two.Core.Attributes;
    using MvvmCross.Platforms.Wpf.Views;
    using Resource = Application.Core.Resources.Resource;

    /// <summary>
    /// Interaction logic for ReportIssueDesktopView.xaml
    /// </summary>
    [Dialog]
    public partial class ReportIssueDesktopView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ReportIssueDesktopView"/> class.
        /// </summary>
        public ReportIssueDesktopView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
