// Stand-in for the MvvmCross library: the project imports MvvmCross.Localization but takes no type from it.
namespace MvvmCross.Localization
{
    /// <summary>
    /// Makes the namespace exist for the project's using directives.
    /// </summary>
    internal static class MvxLocalizationNamespace
    {
    }
}
