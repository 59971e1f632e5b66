namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Core.Attributes;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for ThemeEditorView.xaml
    /// </summary>
    [Dialog]
    public partial class ThemeEditorView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ThemeEditorView"/> class.
        /// </summary>
        public ThemeEditorView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
