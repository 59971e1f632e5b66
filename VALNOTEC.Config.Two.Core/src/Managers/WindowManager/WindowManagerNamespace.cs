namespace VALNOTEC.Config.Two.Core.Managers.WindowManager
{
    /// <summary>
    /// NewConfigurationViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class WindowManagerNamespace
    {
    }
}
