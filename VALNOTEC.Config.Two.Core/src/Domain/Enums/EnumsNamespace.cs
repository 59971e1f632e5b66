namespace VALNOTEC.Config.Two.Core.Domain.Enums
{
    /// <summary>
    /// AppConfigurationDesktop (002) imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class EnumsNamespace
    {
    }
}
