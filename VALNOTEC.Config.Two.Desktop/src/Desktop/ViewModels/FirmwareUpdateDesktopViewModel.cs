using System;
using System.IO;
using Application.Core.Desktop.Services;
using Application.Core.Interfaces.SerialPort;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// Desktop firmware update view: the user picks a file, it is loaded as raw bytes (EFIZ) or as
    /// a firmware pack, and the result goes to the base Update.
    /// </summary>
    public class FirmwareUpdateDesktopViewModel : FirmwareUpdateBaseViewModel
    {
        private string _filePath;
        private bool _canUpdate;
        private string _windowTitle;
        private readonly IWindowsDialogService _windowsDialogService;
        private readonly IFileService _fileService;

        public string FilePath
        {
            get { return _filePath; }
            set
            {
                // Changing the path re-evaluates CanUpdate, so the update button follows the
                // chosen file.
                SetProperty(ref _filePath, value);
                RefreshCanUpdate();
            }
        }

        public bool CanUpdate
        {
            get { return _canUpdate; }
            set { SetProperty(ref _canUpdate, value); }
        }

        public string WindowTitle
        {
            get { return _windowTitle; }
            set { SetProperty(ref _windowTitle, value); }
        }
            
        public FirmwareUpdateDesktopViewModel(IWindowsDialogService windowsDialogService,
            ISerialPortChecker serialPortChecker, IFirmwareService firmwareService,
            IFileService fileService, IAppConfigurationService appConfigurationService) 
            : base(appConfigurationService, firmwareService, serialPortChecker)
        {
            _windowsDialogService = windowsDialogService;
            _fileService = fileService;
            WindowTitle = $"{Resource.FirmwareUpdate} - {Constants.AppName}";
            // A retry runs the whole command again, so the file is re-read and every check
            // repeats.
            Retry += () => UpdateCommand();
        }
        
        public void GetPathToFileCommand()
        {
            var path = _windowsDialogService.GetPathToFileOpen(new[] { Resource.FileFilterFirmware, Resource.FileFilterEFI2, Resource.FileFilterEFIZ}, "efi2;efiz",
                string.Empty);

            // A null path means the dialog was cancelled, and the previous path is kept.
            if (path != null)
            {
                FilePath = path;
            }
        }

        public async void UpdateCommand()
        {
            // The button is disabled before the first await. Each early return calls
            // RefreshCanUpdate to enable it again.
            CanUpdate = false;

            if (WindowHelper.FirmwareUpdating)
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.OperationInProgress, Resource.FirmwareUpdate, null);
                RefreshCanUpdate();
                return;
            }
            // File.Exists also returns false for a null or empty path.
            if (!File.Exists(FilePath))
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.WrongFilePath,
                    Resource.FirmwareUpdate, false);
                RefreshCanUpdate();
                return;
            }
            try
            {
                var extension = _fileService.GetExtensionFromPath(FilePath);
                byte[] firmware = null;
                Application.Core.Models.FirmwarePack firmwarePack = null;

                // Exactly one of firmware or firmwarePack is non-null when Update runs. Any other
                // extension throws and is reported as CanNotLoadFile.
                switch (extension)
                {
                    case Application.Core.Models.FileExtension.EFIZ:
                        firmware = _fileService.LoadBinaryFile(FilePath);
                        firmwarePack = null;
                        break;

                    case Application.Core.Models.FileExtension.Firmware:
                        {
                            firmware = null;
                            firmwarePack = LoadFirmwarePack(FilePath);

                        }
                        break;
                    default:
                        {
                            throw new FileFormatException();
                        }

                }
                UpdateSteps();
                await Update(firmware,firmwarePack);
                RefreshCanUpdate();
            } catch
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.CanNotLoadFile, Resource.FirmwareUpdate, false);
                RefreshCanUpdate();
            }
        }

       

        private void RefreshCanUpdate()
        {
            // After an error the button stays enabled so the user can retry. Otherwise it needs a
            // path other than "" and no update in progress.
            CanUpdate = ErrorCaught || (_filePath != string.Empty && !InProgress);
        }
    }
}
