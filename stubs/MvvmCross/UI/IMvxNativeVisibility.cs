// Stand-in for the MvvmCross library: maps MvxVisibility to the platform's visibility value.
namespace MvvmCross.UI
{
    public interface IMvxNativeVisibility
    {
        object ToNative(MvxVisibility visibility);
    }
}
