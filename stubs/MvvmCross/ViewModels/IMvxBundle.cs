// Stand-in for the MvvmCross library: presentation values passed along a navigation.
namespace MvvmCross.ViewModels
{
    /// <summary>
    /// Only a parameter type of the navigation calls: the project passes no bundle.
    /// </summary>
    public interface IMvxBundle
    {
    }
}
