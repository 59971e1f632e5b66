/*
 * Dialog view announcing a new application version; its only code builds the XAML layout.
 */
using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class NewApplicationVersionDialogView : HostableDialogView
    {
        public NewApplicationVersionDialogView()
        {
            InitializeComponent();
        }
    }
}
