// Stand-in for the MvvmCross library: platform-independent visibility.
namespace MvvmCross.UI
{
    public enum MvxVisibility
    {
        Visible,
        Hidden,
        Collapsed
    }
}
