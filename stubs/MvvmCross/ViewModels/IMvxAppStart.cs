// Stand-in for the MvvmCross library: the start of the application.
using System.Threading.Tasks;

namespace MvvmCross.ViewModels
{
    public interface IMvxAppStart
    {
        /// <summary>
        /// Navigates to the application's first view model.
        /// </summary>
        Task<bool> Start();
    }
}
