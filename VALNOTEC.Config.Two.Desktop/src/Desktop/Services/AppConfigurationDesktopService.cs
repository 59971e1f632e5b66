using Application.Core.Domain.Connection;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Services;
using VALNOTEC.Config.Two.Desktop.Models;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System;

namespace VALNOTEC.Config.Two.Desktop.Services;
/// <summary>
/// Keeps application settings as a serialized text file, Settings.set, in the per-user application
/// data folder.
/// </summary>
public class AppConfigurationDesktopService : AppConfigurationBaseService
{
    #region Variables

    private readonly IFileService _fileService;
    private readonly ISerializeService _serializeService;
    private readonly string _pathToConfigurationFile;

    #endregion Variables

    #region Properties
    private AppConfigurationDesktop _appConfigurationDesktopInstance => _baseConfig as AppConfigurationDesktop;
    /// <summary>
    /// A fixed folder name is used when no entry assembly is available.
    /// </summary>
    private static string AssemblyName => Assembly.GetEntryAssembly()?.GetName().Name ?? "VALNOTEC.Config.Two.Desktop";
    private static string PathToDirectory => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), AssemblyName);
    #endregion Properties

    #region Constructors

    public AppConfigurationDesktopService(IFileService fileService, ISerializeService serializeService)
    {
        _fileService = fileService;
        _serializeService = serializeService;
        // Defaults are set first. LoadConfiguration then replaces them with the saved file or
        // resets them.
        _baseConfig = GetBaseConfiguration();
        // Creates the folder when it is missing; an existing folder is left as it is.
        _ = Directory.CreateDirectory(PathToDirectory);
        _pathToConfigurationFile = Path.Combine(PathToDirectory, "Settings.set");
        LoadConfiguration();
    }
    #endregion Constructors
    #region Methods

    /// <summary>
    /// Returns the port name of the saved connection whose Id matches ConnectionId for the current
    /// connection type. It returns null when the type is None or no connection matches.
    /// </summary>
    public override string GetConnectionName()
    {
        if (_baseConfig == null)
            ResetConfiguration();

        if (_baseConfig.ConnectionType == ConnectionType.None)
            return null;

        ConnectionWithPortBase connection = null;
        switch (_baseConfig.ConnectionType)
        {
            case ConnectionType.GdProg:
                // SingleOrDefault throws if more than one connection in the list shares the same
                // Id.
                connection = _appConfigurationDesktopInstance.GdProgConnections.SingleOrDefault(e => e.Id.Equals(_appConfigurationDesktopInstance.ConnectionId));
                break;
            case ConnectionType.SpProg:
                connection = _appConfigurationDesktopInstance.SpProgConnections.SingleOrDefault(e => e.Id.Equals(_appConfigurationDesktopInstance.ConnectionId));
                break;
            case ConnectionType.MiniProg:
                connection = _appConfigurationDesktopInstance.MiniProgConnections.SingleOrDefault(e => e.Id.Equals(_appConfigurationDesktopInstance.ConnectionId));
                break;
            default:
                break;
        }

        return connection?.Port?.Name;
    }

    /// <summary>
    /// For SpProg the separate information port is returned. Every other type falls back to the
    /// main connection port.
    /// </summary>
    public override string GetInformationConnectionName()
    {
        if (_baseConfig == null)
            ResetConfiguration();

        if (_baseConfig.ConnectionType != ConnectionType.SpProg)
            return GetConnectionName();

        return _appConfigurationDesktopInstance.SpProgConnections.SingleOrDefault(e => e.Id.Equals(_appConfigurationDesktopInstance.ConnectionId))?.InformationPort?.Name;
    }

    /// <summary>
    /// Subscribers handle the prepare message first. The first application window's position, size
    /// and maximized flag are then copied into the settings.
    /// </summary>
    public override void PrepareConfiguration()
    {
        Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new PrepareAppConfigurationMessage(this, _appConfigurationDesktopInstance));

        // Index 0 of Application.Windows is used; with no open window this throws.
        var win = System.Windows.Application.Current.Windows[0];
        _appConfigurationDesktopInstance.WindowLeft = win.Left;
        _appConfigurationDesktopInstance.WindowTop = win.Top;
        _appConfigurationDesktopInstance.WindowWidth = win.Width;
        _appConfigurationDesktopInstance.WindowHeight = win.Height;
        _appConfigurationDesktopInstance.WindowMaximized = win.WindowState == WindowState.Maximized;
    }

    /// <summary>
    /// Any exception while reading or deserializing the file falls back to ResetConfiguration.
    /// </summary>
    protected override void LoadConfiguration()
    {
        try
        {
            var loadedText = _fileService.LoadTextFile(_pathToConfigurationFile);
            _baseConfig = _serializeService.Deserialize<AppConfigurationDesktop>(loadedText);
        }
        catch
        {
            ResetConfiguration();
        }
    }

    public override void SaveConfiguration()
    {
        base.SaveConfiguration();

        // The serialized text is passed through FormatOutput, so the file is saved in that layout.
        var serializedObject = Functions.FormatOutput((string)_serializeService.Serialize(_appConfigurationDesktopInstance));

        _fileService.SaveTextFile(_pathToConfigurationFile, serializedObject);
    }

    public override void SetSkipVersion(string number)
    {
        (_baseConfig as AppConfigurationDesktop).SkipVersion = number;
    }

    public override string GetSkipVersion()
    {
        return (_baseConfig as AppConfigurationDesktop).SkipVersion;
    }

    /// <summary>
    /// Default settings. The language follows the current thread culture and the connection type
    /// starts as SpProg.
    /// </summary>
    public override AppConfigurationBase GetBaseConfiguration()
    {
        return new AppConfigurationDesktop
        {
            LanguageShortcut = System.Threading.Thread.CurrentThread.CurrentCulture.Name,
            ConnectionType = ConnectionType.SpProg,
            WindowWidth = 1200,
            WindowHeight = 700,
            WindowLeft = 160,
            WindowTop = 175,
            MonitorWindowLeft = 160,
            MonitorWindowTop = 175,
            MonitorWindowWidth = 800,
            MonitorWindowHeight = 640,
            MonitorSplitterColumnsWidth = 250,
            MonitorSplitterRowsHeight = 310,
            HistoryWindowLeft = 160,
            HistoryWindowTop = 175,
            HistoryWindowWidth = 1000,
            HistoryWindowHeight = 600
        };
    }

    #endregion Methods
}
