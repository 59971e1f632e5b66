// Stand-in for the MvvmCross library: the project imports MvvmCross.Logging but takes no type from it.
namespace MvvmCross.Logging
{
    /// <summary>
    /// Makes the namespace exist for the project's using directives.
    /// </summary>
    internal static class MvxLoggingNamespace
    {
    }
}
