// Stand-in for the MvvmCross library: the start that MvxApplication.RegisterAppStart registers.
using System.Threading.Tasks;
using MvvmCross.Navigation;

namespace MvvmCross.ViewModels
{
    public class MvxAppStart<TViewModel> : IMvxAppStart
        where TViewModel : class, IMvxViewModel
    {
        private readonly IMvxNavigationService _navigationService;

        public MvxAppStart(IMvxNavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public Task<bool> Start()
        {
            // Navigates on every call, unlike MvvmCross, whose start runs only once and runs
            // application startup first.
            return _navigationService.Navigate<TViewModel>();
        }
    }
}
