using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.Views
{
    /// <summary>
    /// The control panel window (status, devices and log of ControlPanelViewModel). Its XAML is not
    /// written yet.
    /// </summary>
    public class ControlPanelView : MvxWindowHost<ControlPanelViewModel>
    {
    }
}
