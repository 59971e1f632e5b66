using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// Логика взаимодействия для ControlPanelDevicesView.xaml
    /// </summary>
    public partial class ControlPanelDevicesView : MvxWpfView
    {
        /// <summary>
        /// All layout and bindings live in the XAML. There is no code-behind logic.
        /// </summary>
        public ControlPanelDevicesView()
        {
            InitializeComponent();
        }
    }
}
