// Stand-in for the MvvmCross library: the navigation cache, a constructor parameter of the navigation service.
namespace MvvmCross.Navigation
{
    /// <summary>
    /// This stand-in keeps no state between navigations, so the cache has no members.
    /// </summary>
    public interface IMvxNavigationCache
    {
    }
}
