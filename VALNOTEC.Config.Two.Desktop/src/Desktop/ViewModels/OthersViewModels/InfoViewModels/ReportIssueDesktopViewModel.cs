using System;
using System.Collections.Generic;
using System.IO;
using Application.Core.Services;
using Application.Core.DataContext;
using Application.Core.Services.HttpService;
using VALNOTEC.Config.Two.Core.ViewModels;
using Application.Core.Desktop.Services;

namespace VALNOTEC.Config.Two.Desktop.ViewModels.OthersViewModels.InfoViewModels
{
    public class ReportIssueDesktopViewModel : ReportIssueViewModel
    {
        private readonly IWindowsDialogService _windowsDialogService;

        public ReportIssueDesktopViewModel(IEmiService emiService, IFileService fileService, IHttpService httpService, ILoggerService loggerService, IDataContext context,IDeviceService deviceService,IWindowsDialogService windowsDialogService, bool isReportError = false, Action closeAction = null) :
            base(emiService, fileService, httpService, loggerService, context, deviceService, isReportError, closeAction)
        {
            _windowsDialogService = windowsDialogService;
        }

        /// <summary>
        /// When the file exceeds MaxAttachmentSize, AttachmentPath holds a message instead of a
        /// path. IsAttachmentTooBig must be checked before using it as a file.
        /// </summary>
        public void ChooseFileCommand()
        {
            AttachmentPath = _windowsDialogService.GetPathToFileOpen(new List<string>() { "" }, "", "");
            if (AttachmentPath != null)
            {
                FileInfo fileInfo = new FileInfo(AttachmentPath);
                IsAttachmentTooBig = fileInfo.Length > MaxAttachmentSize;
                if (IsAttachmentTooBig)
                {
                    AttachmentPath = Application.Core.Resources.Resource.AttachmentFileExceedesMaximumSize;
                }
            }
            else
            {
                // Cancelling leaves AttachmentPath null and clears the size flag.
                IsAttachmentTooBig = false;
            }
        }
    }
}
