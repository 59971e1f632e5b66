namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// The connection settings dialog, resolved from the container by the dialogs that offer a
    /// connection settings button.
    /// </summary>
    public interface IConnectionSettingsViewModel
    {
    }
}
