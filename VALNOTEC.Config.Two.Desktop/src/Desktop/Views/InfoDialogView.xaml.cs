/*
 * Info dialog view; it takes its hosting model from its view model.
 */
using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class InfoDialogView : HostableDialogView
    {
        public InfoDialogView()
        {
            InitializeComponent();
        }
    }
}
