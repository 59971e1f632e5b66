namespace VALNOTEC.Config.Two.Core.SupportedProperties
{
    /// <summary>
    /// WiredOutputViewModel imports this namespace without taking anything from it, so it only has to exist.
    /// </summary>
    internal static class SupportedPropertiesNamespace
    {
    }
}
