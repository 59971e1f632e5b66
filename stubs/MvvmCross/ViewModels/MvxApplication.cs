// Stand-in for the MvvmCross library: base of the platform-independent application.
using MvvmCross.IoC;

namespace MvvmCross.ViewModels
{
    public abstract class MvxApplication : IMvxApplication
    {
        /// <summary>
        /// A hook for the application's registrations; this base registers nothing.
        /// </summary>
        public virtual void Initialize()
        {
        }

        /// <summary>
        /// Registers, as IMvxAppStart, a start that navigates to TViewModel.
        /// </summary>
        protected void RegisterAppStart<TViewModel>()
            where TViewModel : class, IMvxViewModel
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IMvxAppStart, MvxAppStart<TViewModel>>();
        }
    }
}
