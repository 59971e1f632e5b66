using System.Linq;
using Application.Core.Models;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Desktop.Models;
using MvvmCross;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// Desktop connection settings: loads and saves the SpProg, GdProg and MiniProg lists and the
    /// selected connection.
    /// </summary>
    public class ConnectionSettingsDesktopViewModel : ConnectionSettingsBaseViewModel
    {
        private readonly IAppConfigurationService _appConfigurationService;

        /// <summary>
        /// Resolved from the IoC singleton on every access. It is null if the registered instance
        /// is not an AddConnectionBaseViewModel.
        /// </summary>
        protected override AddConnectionBaseViewModel AddConnectionViewModel => Mvx.IoCProvider.GetSingleton<IAddConnectionViewModel>() as AddConnectionBaseViewModel;

        public ConnectionSettingsDesktopViewModel(IAppConfigurationService appConfigurationService) 
            : base(appConfigurationService)
        {
            _appConfigurationService = appConfigurationService;
            // Called from the constructor. The override is sealed, so no further override runs on
            // a partly built object.
            InitializeAppConfiguration();
        }
        
        public override async void SaveConfigurationCommand()
        {
            base.SaveConfigurationCommand();
            var configuration = _appConfigurationService.GetConfiguration() as AppConfigurationDesktop;
            if (configuration == null)
            {
                // For a non-desktop configuration only the base save runs and the view stays open.
                return;
            }
            // Each stored list is rebuilt by type from ConnectionsGroup and replaces the old list.
            configuration.SpProgConnections = ConnectionsGroup.Where(e => e is SpProgConnection).Cast<SpProgConnection>().ToList();
            configuration.GdProgConnections = ConnectionsGroup.Where(e => e is GdProgConnection).Cast<GdProgConnection>().ToList();
            configuration.MiniProgConnections = ConnectionsGroup.Where(e => e is MiniProgConnection).Cast<MiniProgConnection>().ToList();
            // The selection must be set before SaveConfiguration to be persisted. SetDependent
            // runs after the save.
            SaveSelectedItem(configuration);
            _appConfigurationService.SaveConfiguration();
            _appConfigurationService.SetDependent();
            await CloseCommand();
        }

        private void SaveSelectedItem(AppConfigurationDesktop configuration)
        {
            // If several connections are selected, the first one is saved.
            var selectedConnection = ConnectionsGroup.FirstOrDefault(c => c.IsSelected);
          
            if (selectedConnection != null)
            {
                configuration.ConnectionId = selectedConnection.Id;
                configuration.ConnectionType = selectedConnection.Type;
            }
            else
            {
                // With no selection, the default id and Unknown type are stored.
                configuration.ConnectionId = default;
                configuration.ConnectionType = Application.Core.Domain.Connection.ConnectionType.None;
            }
        }

        protected sealed override void InitializeAppConfiguration()
        {
            base.InitializeAppConfiguration();
            var configuration = _appConfigurationService.GetConfiguration() as AppConfigurationDesktop;
            if (configuration == null)
            {
                return;
            }

            // Loading order SpProg, GdProg, MiniProg sets the order of the list.
            foreach (var spprog in configuration.SpProgConnections)
            {
                ConnectionsGroup.Add(spprog);
            }

            foreach (var gdprog in configuration.GdProgConnections)
            {
                ConnectionsGroup.Add(gdprog);
            }

            foreach (var miniprog in configuration.MiniProgConnections)
            {
                ConnectionsGroup.Add(miniprog);
            }

            ValidateGroup();
            // SingleOrDefault throws if two connections have the stored ConnectionId.
            var connection = ConnectionsGroup.SingleOrDefault(e => e.Id.Equals(configuration.ConnectionId));
            if (connection != null)
            {
                SetSelectedIndex(ConnectionsGroup.IndexOf(connection));
            }
            _appConfigurationService.SetDependent();
        }
    }
}
