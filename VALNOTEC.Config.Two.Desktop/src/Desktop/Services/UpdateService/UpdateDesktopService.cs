/*
 * Checks the server for a newer application version and downloads it. IsNewerVersionAvailable
 * fetches the version info on its first successful call and caches it; SkipVersion and Update then
 * rely on that cached value, so it must be called first. Update downloads on a worker thread and
 * saves the file under the user's application data folder, in a Versions subfolder named after the
 * entry assembly. It then publishes UpdateApplicationMessage with the saved path.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Application.Core.Models;
using Application.Core.Services;
using Application.Core.Services.HttpService;
using System.Net.Http.Headers;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;

namespace VALNOTEC.Config.Two.Desktop.Services.UpdateService
{
    public class UpdateDesktopService : IUpdateService
    {
        private readonly IHttpService _httpService;

        private readonly IApplicationService _applicationService;

        private readonly IAppConfigurationService _appConfigurationService;

        private readonly IFileService _fileService;

        private readonly IMvxMessenger _messenger;

        /// <summary>
        /// Once fetched, this is kept for the lifetime of the service and is not requested again.
        /// </summary>
        private VersionBaseInfo _versionBaseInfo;

        public bool IsUpdating { get; set; }

        public UpdateDesktopService(IHttpService httpService, IApplicationService applicationService,
            IAppConfigurationService appConfigurationService, IFileService fileService, IMvxMessenger messenger)
        {
            _httpService = httpService;
            _applicationService = applicationService;
            _appConfigurationService = appConfigurationService;
            _fileService = fileService;
            _messenger = messenger;
        }

        public string GetAvaliableVersion()
        {
            return _versionBaseInfo?.Number;
        }

        /// <summary>
        /// Because this method is async void, exceptions from Process are caught here. They only
        /// reset IsUpdating and are not reported to the caller.
        /// </summary>
        public async void Update()
        {
            try
            {
                await Task.Run(Process);
            }
            catch (Exception)
            {
                IsUpdating = false;
            }
        }

        public bool IsNewerVersionAvailable(bool isSkipVersion)
        {
            if (_versionBaseInfo == null)
            {
                // The version info is requested only while nothing is cached. A null response
                // leaves the cache empty, so the next call asks the server again.
                _versionBaseInfo = _httpService.Get<VersionBaseInfo>("Application/GetCurrentVersion");
            }

            if (_versionBaseInfo == null)
            {
                return false;
            }

            var newVersion = _versionBaseInfo?.Number;
            var currentVersion = _applicationService.GetVerion();

            var skipVersion = _appConfigurationService.GetSkipVersion();

            // With isSkipVersion set, a version the user skipped earlier is not offered again. A
            // different newer version still is.
            if (isSkipVersion && skipVersion == newVersion)
            {
                return false;
            }

            return IsNewerVersionAvailable(currentVersion, newVersion);
        }

        public bool IsNewerVersionAvailable(string currentVersion, string newVersion)
        {
            var newVersionArray = newVersion?.Split('.');
            var currentVersionArray = currentVersion?.Split('.');

            if (newVersionArray == null || newVersionArray.Length != 4 || currentVersionArray == null || currentVersionArray.Length != 4)
            {
                return false;
            }

            for (var i = 0; i < 4; i++)
            {
                var newNumber = int.Parse(newVersionArray[i]);
                var currentNumber = int.Parse(currentVersionArray[i]);

                if (newNumber == currentNumber)
                {
                    continue;
                }

                return newNumber > currentNumber;
            }

            return false;
        }

        public void SkipVersion()
        {
            // This uses the cached version info, so an earlier successful availability check is
            // required.
            _appConfigurationService.SetSkipVersion(_versionBaseInfo.Number);
            _appConfigurationService.SaveConfiguration();
        }

        private void Process()
        {
            // IsUpdating stays true during the download. It is cleared on success below, or on
            // failure by the catch in Update.
            IsUpdating = true;
            var response = _httpService.Get("Application/DownloadVersion", new[]
            {
                new RestSharp.HttpHeader
                {
                    Name = "versionId",
                    Value = _versionBaseInfo.Id.ToString()
                }
            });

            // The file name for the download is read from the response's Content-Disposition
            // header.
            var content = ContentDispositionHeaderValue.Parse(response.Headers.SingleOrDefault(e => e.Name == "Content-Disposition")?.Value.ToString());

            var appDataFolderDir = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                Assembly.GetEntryAssembly().GetName().Name, "Versions");
            // GetFileName keeps only the last path segment of the header's name, so the file is
            // written directly inside the Versions folder. Empty, "." and ".." names are refused.
            var fileName = System.IO.Path.GetFileName(content.FileName);
            if (string.IsNullOrWhiteSpace(fileName) || fileName == "." || fileName == "..")
            {
                IsUpdating = false;
                throw new InvalidOperationException("Invalid file name in Content-Disposition header");
            }
            var filePath = System.IO.Path.Combine(appDataFolderDir, fileName);
            // The Versions folder is created on demand, and an existing folder is left as it is.
            Directory.CreateDirectory(appDataFolderDir);
            _fileService.SaveBinaryFile(filePath, response.RawBytes);
            IsUpdating = false;
            // Subscribers receive the path only after the file is saved and IsUpdating is cleared.
            _messenger.Publish(new UpdateApplicationMessage(this, filePath));
        }
    }
}
