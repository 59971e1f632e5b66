using System;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Desktop.Services;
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
    /// Opens a configuration image chosen in a file dialog and loads it into the configuration
    /// service.
    /// </summary>
    public class OpenConfigurationDesktopViewModel : BaseViewModel, IOpenConfigurationViewModel, IContextChecker
    {
        private readonly IConfigurationService _configurationService;
        private readonly IWindowsDialogService _windowsDialogService;
        private readonly IFileService _fileService;
        private readonly IDataContext _context;

        public override string Title => Resource.OpenDots;

        public override bool Renavigate => true;


        public OpenConfigurationDesktopViewModel(IConfigurationService configurationService, 
            IWindowsDialogService windowsDialogService, IFileService fileService, IDataContext context)
        {
            _configurationService = configurationService;
            _windowsDialogService = windowsDialogService;
            _fileService = fileService;
            _context = context;
        }

        public override async Task<object> RenavigateAction()
        {
            var partialPaths = new[]
            {
                Resource.FileFilterMemoryImages,Resource.FileFilterEMI,Resource.FileFilterCMI,
            };
            var path = _windowsDialogService.GetPathToFileOpen(partialPaths, "emi", 
                string.Empty);

            if (path == null)
            {
                // Dialog cancelled: returns false, boxed as object.
                return false;
            }
            return await LoadConfiguration(path, null);
        }

        /// <summary>
        /// Never throws for read or load errors. They are logged, a dialog message is published,
        /// and false is returned. The title changes only after a successful load.
        /// </summary>
        public async Task<bool> LoadConfiguration(string pathToConfigurationFile, string code, bool displayLoadMessage = true)
        {
            bool result = false;
            try
            {
                var emiFile = _fileService.LoadBinaryFile(pathToConfigurationFile);
                // Whether the file is EMI depends only on the path suffix, not on its content.
                bool isEmi = IsEmiFile(pathToConfigurationFile);
                result = await _configurationService.LoadConfiguration(emiFile, isEmi, code, displayLoadMessage);
                if (result)
                {
                    _configurationService.UpdateTitle(pathToConfigurationFile, _context.CurrentContext.Type, true);
                }
            }
            catch (Exception e )
            {
                _logger.Error($"Cannot open file {e}");
                _messenger.Publish(new ShowDialogInMainViewMessage(this, Resource.Configuration, Resource.CanNotLoadFile));
            }
            return result;
        }

        /// <summary>
        /// Takes bytes already in memory and always treats them as EMI. There is no try/catch here,
        /// so exceptions reach the caller.
        /// </summary>
        public async Task<bool> LoadEmiConfiguration(byte[] emiFile, string pathToConfigurationFile, string code, bool displayLoadMessage = true)
        {
            var result = await _configurationService.LoadConfiguration(emiFile, true, code, displayLoadMessage);
            if (result)
            {
                _configurationService.UpdateTitle(pathToConfigurationFile, _context.CurrentContext.Type, true);
            }
            return result;
        }
        
        private bool IsEmiFile(string fileName)
        {
            // Case-insensitive suffix test: "a.emi" and "a.EMI" both give true. Any name
            // ending in "emi" counts, even without a dot.
            return fileName.EndsWith("emi", StringComparison.OrdinalIgnoreCase);
        }
    }
}
