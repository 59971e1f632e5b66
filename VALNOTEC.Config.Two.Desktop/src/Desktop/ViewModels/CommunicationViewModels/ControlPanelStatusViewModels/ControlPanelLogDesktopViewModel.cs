using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading.Tasks;
using Application.Core.Desktop.Services;
using Application.Core.Domain.Monitor;
using Application.Core.Services;
using Application.Core.Services.LogService;
using Application.Core.Models;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.ViewModels;
using Application.Core.Utils;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.ControlPanelStatusViewModels
{
    /// <summary>
    /// Monitor log view with two outputs: a one-off save of the current events, and live appending
    /// of incoming events to a file.
    /// </summary>
    public class ControlPanelLogDesktopViewModel : ControlPanelLogBaseViewModel
    {
        /// <summary>
        /// Every assignment runs LogToFileChanged, so setting true opens the save dialog and
        /// setting false closes the file.
        /// </summary>
        public bool? IsFileLogging
        {
            get { return _isFileLogging; }
            set {
                SetProperty(ref _isFileLogging, value);
                LogToFileChanged();
            }
        }
        public string FileLogPath {
            // Only the file name is exposed; _fileLogPath keeps the full path used to open the
            // file.
            get { return Path.GetFileName(_fileLogPath); }
            set { SetProperty(ref _fileLogPath, value); }
        }

        private string _fileLogPath;
        private readonly IWindowsDialogService _windowsDialogService;
        private readonly IFileService _fileService;
        private string _selectedFileExtension;
        private string _fileLogExtension;
        private bool? _isFileLogging = false;
        FileStream _fileLogStream;
        StreamWriter _fileLogWriter;

        private string[] LogFilters =>
            new string[]
            {
                Resource.FileFilterCSV,
                Resource.FileFilterLOG
            };

        public ControlPanelLogDesktopViewModel(IWindowsDialogService windowsDialogService,
                                               IFileService fileService,
                                               IMonitorService monitorService) : base(monitorService)
        {
            _windowsDialogService = windowsDialogService;
            _fileService = fileService;

            // A strong reference keeps the subscription alive as long as the messenger. Events
            // arrive on the main thread, so file writes happen there too.
            _messenger.SubscribeOnMainThread<ReceivedSingleEventMessage>(ReceivedLogEvent, MvxReference.Strong);

            // CSV is the format until a save dialog picks another extension. Live logging uses
            // the extension of the file it writes to.
            _selectedFileExtension = FileExtensions.TypeToString[FileExtension.CSV];
        }

        public void SaveToFileCommand()
        {
            string filePath = "";
            try
            {
                filePath = _windowsDialogService.GetPathToFileSave(LogFilters, "csv", DefaultSaveFileName);
                if (filePath == null)
                    return;

                // The chosen extension is kept without lower-casing and matched exactly against
                // FileExtensions.StringToType.
                _selectedFileExtension = new FileInfo(filePath).Extension;
                // Only events flagged SaveToFile are written.
                IEnumerable<LogEvent> eventsToSave = MonitorService.GetLogEvents(e => e.SaveToFile);

                StringBuilder fileText = new StringBuilder();
                foreach (LogEvent item in eventsToSave)
                {
                    fileText.AppendLine(LogEventToString(item, _selectedFileExtension));
                }
                _fileService.SaveTextFile(filePath, fileText.ToString());
            }
            catch (Exception ex)
            {
                _logger.Info($"Error saving file {filePath}. Error: {ex}");
                var errorMessage = Resource.CanNotSaveFileTemplate.Replace("{1}", filePath).Replace("{2}", ex.Message);
                ActionDisplayError?.Invoke(errorMessage);
            }
        }

        protected override void ReceivedLogEvent(ReceivedSingleEventMessage message)
        {
            if (IsFileLogging == true)
            {
                // The event is written to the file before the base class handles it.
                LogEventToFile(message.LogEvent);
            }
            base.ReceivedLogEvent(message);
        }

        #region File log
        private void LogToFileChanged()
        {
            if (IsFileLogging == true)
            {
                try
                {
                    FileLogPath = _windowsDialogService.GetPathToFileSave(LogFilters, "csv", DefaultSaveFileName);
                    if (string.IsNullOrEmpty(_fileLogPath))
                    {
                        FileLogPath = string.Empty;
                        // Setting false re-enters LogToFileChanged through the else branch, which
                        // closes any open writer and clears the path.
                        IsFileLogging = false;
                        return;
                    }

                    _fileLogExtension = new FileInfo(_fileLogPath).Extension;

                    // OpenOrCreate followed by seeking to the end appends to an existing file.
                    // FileShare.Read lets other programs read it while logging runs.
                    _fileLogStream = File.Open(_fileLogPath, FileMode.OpenOrCreate, FileAccess.Write, FileShare.Read);
                    _fileLogStream.Seek(0, SeekOrigin.End);

                    // AutoFlush pushes each line to disk as it is written.
                    _fileLogWriter = new StreamWriter(_fileLogStream, Encoding.UTF8)
                    {
                        AutoFlush = true
                    };
                }
                catch (Exception ex)
                {
                    // log error
                    _logger.Error($"Cannot open monitor file logger ({ex})");
                    var errorMessage = Resource.CanNotSaveFileTemplate.Replace("{1}", "").Replace("{2}", ex.Message);
                    base.ActionDisplayError.Invoke(errorMessage);
                    FileLogPath = string.Empty;
                    IsFileLogging = false;
                }
            }
            else
            {
                try
                {
                    // Closing the writer also closes the stream, so the later stream close has
                    // nothing left to do.
                    _fileLogWriter?.Close();
                    _fileLogWriter?.Dispose();
                    _fileLogWriter = null;

                    _fileLogStream?.Close();
                    _fileLogStream?.Dispose();

                }
                catch (Exception ex)
                {
                    // log error
                    _logger.Error($"Cannot close monitor file logger {ex}");
                }
                finally
                {
                    // The displayed path is cleared even when closing fails.
                    FileLogPath = string.Empty;
                }
            }
        }

        public void LogEventToFile(LogEvent e)
        {
            if (e.SaveToFile && _fileLogWriter != null)
            {
                try
                {
                    if (_fileLogWriter != null && _fileLogWriter.BaseStream.CanWrite)
                    {
                        // The blocking wait makes the write synchronous. Its exceptions arrive
                        // wrapped in an AggregateException, which is why InnerException is logged.
                        Task.WaitAll(_fileLogWriter.WriteLineAsync(LogEventToString(e, _fileLogExtension)));
                    }
                }
                catch (Exception ex)
                {
                    _logger.Error(ex.InnerException);
                }
            }
        }

        private string LogEventToString(LogEvent logEvent, string @extension)
        {
            // Any extension not mapped to CSV falls back to the ToString format.
            if (FileExtensions.StringToType.ContainsKey(extension) &&
                FileExtensions.StringToType[extension] == FileExtension.CSV)
                return logEvent.ToStringCSV();
            return logEvent.ToString();
        }
        #endregion
    }
}
