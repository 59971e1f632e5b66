namespace VALNOTEC.Config.Two.Core.ViewModels.ViewModelResult
{
    /// <summary>
    /// SmsSettingsViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class ViewModelResultNamespace
    {
    }
}
