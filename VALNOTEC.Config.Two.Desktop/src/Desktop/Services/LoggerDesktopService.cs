using System;
using System.IO;
using System.Reflection;
using Application.Core.Desktop.Utils;
using Application.Core.Services;
using NLog;
using NLog.Config;
using NLog.Targets;

namespace VALNOTEC.Config.Two.Desktop.Services;

public class LoggerDesktopService : ILoggerService
{
    #region Variables
    private string _pathToFile;
    #endregion


    #region Methods

    /// <summary>
    /// Each call starts a new log file named by the local start time in yyyy-MM-dd_HH-mm-ss form,
    /// under a Logs folder in application data.
    /// </summary>
    public void Prepare()
    {
        var config = new LoggingConfiguration();

        var logDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
            Assembly.GetEntryAssembly().GetName().Name, "Logs");

        Directory.CreateDirectory(logDirectory);

        _pathToFile = Path.Combine(logDirectory, $"{DateTime.Now:yyyy-MM-dd_HH-mm-ss}.log");

        // The renderer must be registered before the layout below, which uses ${encrypt:...}, is
        // parsed.
        ConfigurationItemFactory.Default.LayoutRenderers.
        RegisterDefinition("Encrypt", typeof(EncryptLayoutRendererWrapper));

        var logfile = new FileTarget("logfile")
        {
            FileName = _pathToFile,
            MaxArchiveFiles = 9,
            Layout = "${encrypt:${longdate}|${uppercase:${level}}|${logger:shortName=true}| ${message}}"
        };

        // Only Info through Fatal are written; Debug and Trace are dropped.
        config.AddRule(LogLevel.Info, LogLevel.Fatal, logfile);

        LogManager.Configuration = config;
    }

    public string GetLoggerFilePath()
    {
        return _pathToFile;
    }

    public bool IsLoggingToFile()
    {
        return true;
    }

    #endregion Methods
}
