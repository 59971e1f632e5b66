// Stand-in for the MvvmCross library: the platform-independent application.
namespace MvvmCross.ViewModels
{
    public interface IMvxApplication
    {
        /// <summary>
        /// Registers the application's services and its start.
        /// </summary>
        void Initialize();
    }
}
