using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Application.Core.Desktop.Services;
using Application.Core.Domain.Monitor;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Services.HistoryService;
using Application.Core.Services.LogService;
using VALNOTEC.Config.Two.Core.ViewModels;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels
{
    /// <summary>
    /// Desktop file import and export for the events history list: CSV text, plain text, or AES-256
    /// encrypted LOG files.
    /// </summary>
    public class EventsHistoryDesktopViewModel : EventsHistoryViewModelBase
    {
        private readonly IWindowsDialogService _windowsDialogService;
        private readonly IFileService _fileService;
        private readonly ICryptographyService _cryptographyService;
        public EventsHistoryDesktopViewModel(IAppConfigurationService appConfigurationService, ILogService logService, IHistoryService historyService, IWindowsDialogService windowsDialogService, IMonitorService monitorService, IFileService fileService, ISerialPortChecker serialPortChecker, ICryptographyService cryptographyService,IDeviceService deviceService) : base(appConfigurationService,logService,serialPortChecker, historyService,monitorService,deviceService)
        {
            _windowsDialogService = windowsDialogService;
            _fileService = fileService;
            _cryptographyService = cryptographyService;
        }

        /// <summary>
        /// Import and export lists differ: import adds the history filter, and export adds the
        /// encrypted LOG format.
        /// </summary>
        private string[] ReadFilters =>
            new[]
            {
                Application.Core.Resources.Resource.FileFilterHistory,
                Resource.FileFilterELG,
                Resource.FileFilterCSV
            };

        private string[] SaveFilters =>
            new string[]
            {
                Resource.FileFilterELG,
                Resource.FileFilterCSV,
                Resource.FileFilterLOG
            };
        public async void ImportFromFileCommand()
        {
            var filePath = _windowsDialogService.GetPathToFileOpen(ReadFilters, "elg");
            if (filePath == null)
            {
                return;
            }
            await ImportFromFile(filePath);
        }
       
        public async Task ImportFromFile(string filePath)
        {
            var dataIndex = 0;
            // Snapshot taken before the list is cleared, so a failed import can put the previous
            // events back.
            LogEvent[] eventsToRestore = LogEvents.ToArray();
            FileInfo fileInfo = new FileInfo(filePath);
            // The extension is lower-cased before being compared with the FileExtensions names.
            string fileExtension = fileInfo.Extension.ToLower();
            try
            {
                ClearCommand();
                // load and parse file
                if (fileExtension == FileExtensions.TypeToString[FileExtension.CSV])
                {
                    // Splits on "\n" only, so a CRLF file keeps "\r" at each line end. Blank lines
                    // are dropped.
                    string[] lines = _fileService.LoadTextFile(filePath).Split(new []{"\n"},StringSplitOptions.RemoveEmptyEntries);
                    foreach (string line in lines)
                    {
                        try
                        {
                            // dataIndex advances even for lines that fail, so each event gets its
                            // line's position. A null result skips the line quietly.
                            var logEvent = LogEvent.FromStringCSV(line, dataIndex++);
                            if (logEvent == null)
                                continue;
                            LogEvents.Add(logEvent);
                        }
                        catch
                        {
                            // A bad line is logged and skipped rather than aborting the whole
                            // import.
                            _logger.Warn("Cannot deserialize " + line);
                        }
                    }
                }
                else if (fileExtension == FileExtensions.TypeToString[FileExtension.LOG])
                {
                    var encryptedBytesData = _fileService.LoadBinaryFile(filePath);
                    var decryptedBytes = _cryptographyService.AES256Decode(encryptedBytesData);
                    // Encoding.Default is the machine's ANSI code page on .NET Framework. Reading
                    // only matches writing when both sides use the same encoding.
                    string textData = Encoding.Default.GetString(decryptedBytes);
                    var parsedLogs = GetDataFromLogFile(textData);
                    LogEvents.AddRange(parsedLogs);
                }
                // Imported history cannot be saved back from this view.
                CanSaveToFile = false;
                UpdateFilteredCollection();
            }
            catch (Exception ex)
            {
                // restore last data
                LogEvents.AddRange(eventsToRestore);
                UpdateFilteredCollection();
                // dataIndex is the number of CSV lines attempted and stays 0 for LOG files.
                _logger.Info($"Error parsing element in line {dataIndex}. Error: {ex}");
                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.CanNotLoadFile, Resource.EventsHistory, false, false);
            }
        }
     
        public async Task SaveToFileCommand()
        {
            string filePath = "";
            try
            {
                filePath = _windowsDialogService.GetPathToFileSave(SaveFilters, "elg", DefaultSaveFileName);

                // An empty or whitespace path is treated as a cancelled dialog.
                if (string.IsNullOrWhiteSpace(filePath))
                {
                    return;
                }

                string fileExtension = new FileInfo(filePath).Extension.ToLower();

                if (fileExtension == FileExtensions.TypeToString[FileExtension.LOG])
                {
                    // LOG files hold encrypted bytes and skip the text formatting below.
                    var logBytes = GetLogBytesForEncryption();
                    var encodedBytes = _cryptographyService.AES256Encode(logBytes);
                    _fileService.SaveBinaryFile(filePath, encodedBytes);

                    return;
                }

                LogEvent[] events = LogEvents.ToArray();
                StringBuilder fileText = new StringBuilder();

                // check what is the export format
                bool isCSV = fileExtension == FileExtensions.TypeToString[FileExtension.CSV];

                foreach (LogEvent logEvent in events)
                {
                    fileText.AppendLine(isCSV ? logEvent.ToStringCSV() : logEvent.ToString());
                }

                _fileService.SaveTextFile(filePath, fileText.ToString());
            }
            catch (Exception ex)
            {
                _logger.Info($"Error saving file {filePath}. Error: {ex}");
                // The template's {1} and {2} are replaced as plain text, not through
                // string.Format.
                var errorMessage = Resource.CanNotSaveFileTemplate.Replace("{1}", filePath).Replace("{2}", ex.Message);
                await DialogAssistant.ShowInfoDialog(_navigationService, this, errorMessage, Resource.EventsHistory, false, false);
            }
        }
    }
}
