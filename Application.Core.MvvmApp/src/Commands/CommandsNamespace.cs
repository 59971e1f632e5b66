namespace Application.Core.MvvmApp.Commands
{
    /// <summary>
    /// Some files import this namespace without taking anything from it, so it only has to
    /// exist.
    /// </summary>
    internal static class CommandsNamespace
    {
    }
}
