namespace VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels
{
    /// <summary>
    /// The save-configuration page of the right menu. The platform registers its view model for it; the core resolves it and recognises the menu entry by it.
    /// </summary>
    public interface ISaveConfigurationViewModel
    {
    }
}
