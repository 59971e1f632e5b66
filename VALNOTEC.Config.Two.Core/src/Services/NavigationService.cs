using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NLog;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace VALNOTEC.Config.Two.Core.Services
{
    /// <summary>
    /// Registered as the MvvmCross navigation service. Both Close overrides only delegate to the
    /// base, so closing behaves as in MvxNavigationService.
    /// </summary>
    public class NavigationService : MvxNavigationService, IMvxNavigationService
    {
        private NLog.Logger _logger;

        public NavigationService(IMvxNavigationCache navigationCache, IMvxViewModelLoader viewModelLoader)
            : base(navigationCache, viewModelLoader)
        {
            _logger = NLog.LogManager.GetCurrentClassLogger();
        }

        public override async Task<bool> Close(IMvxViewModel viewModel, CancellationToken cancellationToken = new CancellationToken())
        {
            return await base.Close(viewModel, cancellationToken);
        }

        public override async Task<bool> Close<TResult>(IMvxViewModelResult<TResult> viewModel, TResult result, CancellationToken cancellationToken = new CancellationToken())
        {
            return await base.Close(viewModel, result, cancellationToken);
        }
    }
}
