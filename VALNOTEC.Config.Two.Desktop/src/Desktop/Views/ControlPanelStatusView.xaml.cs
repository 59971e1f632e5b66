using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// Логика взаимодействия для ControlPanelStatusView.xaml
    /// </summary>
    public partial class ControlPanelStatusView : MvxWpfView
    {
        /// <summary>
        /// All layout and bindings live in the XAML. There is no code-behind logic.
        /// </summary>
        public ControlPanelStatusView()
        {
            InitializeComponent();
        }
    }
}
