namespace Application.Core.MvvmApp.Resources
{
    /// <summary>
    /// PX200NBLeftMenuFactory and Lx400XCLeftMenuFactory import this namespace without taking
    /// anything from it, so it only has to exist. The strings themselves are in
    /// Application.Core.Resources.Resource; a type named Resource here would make their
    /// Resource.X lookups ambiguous.
    /// </summary>
    internal static class ResourcesNamespace
    {
    }
}
