using MvvmCross.Platforms.Wpf.Views;
using VALNOTEC.Config.Two.Core.Attributes;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// The dialog of WaitingDialogViewModel, shown in the main view's dialog host. Its XAML is not written yet.
    /// </summary>
    [Dialog]
    public class WaitingDialogView : MvxWpfView
    {
    }
}
