/*
 * Dialog view for removing items; its hosting model is read from its view model.
 */
using VALNOTEC.Config.Two.Desktop.Views.DialogViews;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    public partial class RemoveItemsDialogView : HostableDialogView
    {
        public RemoveItemsDialogView()
        {
            InitializeComponent();
        }
    }
}
