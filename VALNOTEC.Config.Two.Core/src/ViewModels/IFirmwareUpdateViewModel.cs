namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// The firmware update page, implemented by FirmwareUpdateBaseViewModel and registered by the platform.
    /// </summary>
    public interface IFirmwareUpdateViewModel
    {
    }
}
