namespace VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels
{
    /// <summary>
    /// The application settings page of the right menu, registered by the platform.
    /// </summary>
    public interface IApplicationSettingsViewModel
    {
    }
}
