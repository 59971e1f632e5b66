namespace VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels
{
    /// <summary>
    /// The smart home page of the left menu, implemented by SmartHomeViewModel and registered by the platform.
    /// </summary>
    public interface ISmartHomeViewModel
    {
    }
}
