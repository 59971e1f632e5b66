using Application.Core.Services;
using System.IO;
using System.Reflection;

namespace VALNOTEC.Config.Two.Desktop.Services;
public class AssetsDesktopService : AssetsServiceBase
{
    #region Variables
    private readonly IFileService _fileService;
    private readonly string _assetDirectory;
    #endregion Variables

    #region Constructors
    /// <summary>
    /// Assets are read from the Assets folder next to this assembly. If that directory cannot be
    /// determined, the relative path "Assets" is used, which resolves against the current working
    /// directory.
    /// </summary>
    public AssetsDesktopService(IFileService fileService)
    {
        var dir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
        _assetDirectory = dir == null ? "Assets" : Path.Combine(dir, "Assets");
        _fileService = fileService;
    }
    #endregion Constructors
    #region Methods

    public override void SetAssetManager(object assetManager)
    {
        throw new System.NotImplementedException();
    }

    public override byte[] GetFileAssets(string assetName)
    {
        var path = Path.Combine(_assetDirectory, assetName);
        return _fileService.LoadBinaryFile(path);
    }

    public override string GetFileTextAssets(string assetName)
    {
        var path = Path.Combine(_assetDirectory, assetName);
        return _fileService.LoadTextFile(path);
    }

    #endregion Methods
}
