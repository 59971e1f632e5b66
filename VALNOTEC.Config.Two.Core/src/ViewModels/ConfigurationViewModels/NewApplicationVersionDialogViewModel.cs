using System.Threading.Tasks;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;

namespace VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels
{
    /// <summary>
    /// Offers the newer application version found on the server: install it now, skip this
    /// version (it is not offered again at start-up), or decide later.
    /// </summary>
    public class NewApplicationVersionDialogViewModel : BaseDialogViewModel
    {
        private readonly IUpdateService _updateService;
        private readonly IAppConfigurationService _appConfigurationService;
        private string _availableVersion;

        public override string Title => Resource.AppUpdate;

        public string AvailableVersion
        {
            get => _availableVersion;
            set => SetProperty(ref _availableVersion, value);
        }

        public NewApplicationVersionDialogViewModel(IUpdateService updateService, IAppConfigurationService appConfigurationService)
        {
            _updateService = updateService;
            _appConfigurationService = appConfigurationService;
        }

        public override Task Initialize()
        {
            AvailableVersion = _updateService.GetAvaliableVersion();
            return base.Initialize();
        }

        /// <summary>
        /// The dialog closes first; the update service then downloads the version and asks the
        /// shell to install it.
        /// </summary>
        public async void UpdateCommand()
        {
            await CloseCommand();
            await Task.Run(() => _updateService.Update());
        }

        public async void SkipVersionCommand()
        {
            _appConfigurationService.SetSkipVersion(AvailableVersion);
            _appConfigurationService.SaveConfiguration();
            await CloseCommand();
        }

        public async void LaterCommand()
        {
            await CloseCommand();
        }
    }
}
