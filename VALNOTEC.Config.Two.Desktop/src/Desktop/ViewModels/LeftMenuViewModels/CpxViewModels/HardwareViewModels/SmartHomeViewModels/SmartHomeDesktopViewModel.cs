#nullable enable
using Application.Core.DataContext;
using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;

public class SmartHomeDesktopViewModel : SmartHomeViewModel
{
    public SmartHomeDesktopViewModel(IDataContext context)
        : base(context)
    {
    }

    /// <summary>
    /// Reselects whichever tab was checked before. When neither tab is checked, the devices tab
    /// becomes the default selection.
    /// </summary>
    public override void ViewAppearing()
    {
        base.ViewAppearing();
        if (IsDevicesChecked)
        {
            SelectDevicesCommand();
        }
        else if (IsRulesChecked)
        {
            SelectRulesCommand();
        }
        else
        {
            SelectDevicesCommand();
            SelectedTab = SmartHomeDevicesViewModel;
        }
    }
}
