using System;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Desktop.Services;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// Validates the configuration, asks for a target path and writes the image as EMI or CMI
    /// depending on the chosen name.
    /// </summary>
    public class SaveConfigurationDesktopViewModel : BaseDialogViewModel, ISaveConfigurationViewModel, IContextChecker
    {
        private readonly IConfigurationService _configurationService;
        private readonly IWindowsDialogService _windowsDialogService;
        private readonly IFileService _fileService;
        private readonly IDataContext _context;
        private readonly IDeviceService _deviceService;

        public override string Title => Resource.SaveAsDots;
        public override bool Renavigate => true;

        public SaveConfigurationDesktopViewModel(IConfigurationService configurationService,
            IWindowsDialogService windowsDialogService, IFileService fileService, IDeviceService deviceService, IDataContext context)
        {
            _configurationService = configurationService;
            _windowsDialogService = windowsDialogService;
            _fileService = fileService;
            _deviceService = deviceService;
            _context = context;
        }

        public override async Task<object> RenavigateAction()
        {
            // Without an argument this is a full save with user feedback (onlySave false).
            return await RenavigateAction((object)false);
        }
        
        public override async Task<object> RenavigateAction(object obj)
        {
            // Only a boxed true selects onlySave. null or any other object means a full save.
            var onlySave = obj is bool && (bool)obj;
            // Snapshot of the file context (null if never saved), taken before
            // saving. The catch restores it if the save throws after FileContext was replaced.
            var device = _context.FileContext == null ? null : _deviceService.GetDeviceClone(_context.FileContext);
            try
            {

                return SaveConfiguration(onlySave);

            }
            catch (Exception e)
            {
                _logger.Error($"Can not save configuration {e}");
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.SavingConfigurationFailed)));
                _context.FileContext = device;
                return false;
            }
        }

        private bool SaveConfiguration(bool onlySave)
        {
            // Invalid fields stop the save before any dialog is shown.
            if (!ValidatorAssistant.ValidateFields(this, _messenger, _navigationService))
            {
                _messenger.Publish(new WrongConfigurationMessage(this));
                return false;
            }

            var partialPaths = new[]
            {
                Resource.FileFilterEMI,Resource.FileFilterCMI
            };
            var path = _windowsDialogService.GetPathToFileSave(partialPaths, "emi",
                string.Empty);

            if (path == null)
            {
                return false;
            }

            // FileContext is set to a clone of the current device before writing. This is why the
            // catch restores the earlier snapshot.
            var device = _deviceService.GetDeviceClone(_context.CurrentContext);
            _context.FileContext = device;

            byte[] configurationToSave = _configurationService.GetFileContent(IsEmiFile(path));
            _fileService.SaveBinaryFile(path, configurationToSave);

            // With onlySave the file is still written. Only the snackbar, the written message and
            // the title update are skipped.
            if (!onlySave)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.ConfigurationSavedSuccefully)));
                _messenger.Publish(new ConfigurationWrittenMessage(this));
                _configurationService.UpdateTitle(path, _context.CurrentContext.Type, true);
            }
            return true;
        }

        private bool IsEmiFile(string fileName)
        {
            return fileName.EndsWith("emi", StringComparison.OrdinalIgnoreCase);
        }
    }
}
