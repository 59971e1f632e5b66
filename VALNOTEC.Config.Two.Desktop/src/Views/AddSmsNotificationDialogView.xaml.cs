namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Core.Attributes;

    using MvvmCross.Platforms.Wpf.Views;

    using Application.Core.Resources;

    #endregion

    /// <summary>
    /// Interaction logic for AddSmsNotificationDialogView.xaml
    /// </summary>
    [Dialog]
    public partial class AddSmsNotificationDialogView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AddSmsNotificationDialogView"/> class.
        /// </summary>
        public AddSmsNotificationDialogView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
