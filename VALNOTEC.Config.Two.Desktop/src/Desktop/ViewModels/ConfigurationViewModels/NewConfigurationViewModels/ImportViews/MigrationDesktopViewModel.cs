using Application.Core.Desktop.Services;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels.ConfigurationViewModels.NewConfigurationViewModels.ImportViews;

/// <summary>
/// Desktop variant of the migration view model. It adds only a file picker that fills FilePath from
/// a native open dialog.
/// </summary>
public class MigrationDesktopViewModel : MigrationBaseViewModel
{
    private readonly IWindowsDialogService _windowsDialogService;

    public MigrationDesktopViewModel(IDeviceService deviceService, IFileService fileService, IEmiService emiService, IMemoryMapService memoryMapService, IWindowsDialogService windowsDialogService, IConfigurationService configurationService)
        : base(fileService, emiService, memoryMapService, deviceService, configurationService)
    {
        _windowsDialogService = windowsDialogService;
    }

    public void GetPathToFileCommand()
    {
        var path = _windowsDialogService.GetPathToFileOpen(new[] { Application.Core.Resources.Resource.FileFilterEMI }, "emi", string.Empty);
        // A null path means no file was chosen, so the previously set FilePath is kept.
        if (path != null)
        {
            FilePath = path;
        }
    }
}
