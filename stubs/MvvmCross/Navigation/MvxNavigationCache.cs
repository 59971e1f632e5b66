// Stand-in for the MvvmCross library: the navigation cache to register for IMvxNavigationCache.
namespace MvvmCross.Navigation
{
    public class MvxNavigationCache : IMvxNavigationCache
    {
    }
}
