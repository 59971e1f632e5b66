namespace VALNOTEC.Config.Two.Resources
{
    /// <summary>
    /// WiredOutputViewModel imports this namespace without taking anything from it, so it only
    /// has to exist. The strings themselves are in Application.Core.Resources.Resource.
    /// </summary>
    internal static class ResourcesNamespace
    {
    }
}
