namespace VALNOTEC.Config.Two.Views
{
    #region Using Directives

    using VALNOTEC.Config.Two.Core.Attributes;

    using MvvmCross.Platforms.Wpf.Views;

    #endregion

    /// <summary>
    /// Interaction logic for SmartHomeAddActionSelectPropertiesView.xaml
    /// </summary>
    [Dialog]
    public partial class SmartHomeAddActionSelectPropertiesView : MvxWpfView
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="SmartHomeAddActionSelectPropertiesView"/> class.
        /// </summary>
        public SmartHomeAddActionSelectPropertiesView()
        {
            // Builds the dialog from its XAML; named elements stay null until this call has run.
            this.InitializeComponent();
        }
    }
}
