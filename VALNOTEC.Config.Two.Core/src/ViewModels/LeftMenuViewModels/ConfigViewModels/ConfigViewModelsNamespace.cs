namespace VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.ConfigViewModels
{
    /// <summary>
    /// SmartHomeViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class ConfigViewModelsNamespace
    {
    }
}
