namespace VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels
{
    /// <summary>
    /// Cpx300WLeftMenuFactory imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class HardwareViewModelsNamespace
    {
    }
}
