namespace Application.Core.MvvmApp.Enums
{
    /// <summary>
    /// Some files import this namespace without taking anything from it, so it only has to
    /// exist.
    /// </summary>
    internal static class EnumsNamespace
    {
    }
}
