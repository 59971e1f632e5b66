/*
 * Collects a problem report from the user and posts it, with attachments, to the "ReportIssue"
 * endpoint of the HTTP service. The list items in AdditionalOptionsGroup push their edits into the
 * view model through ChangeStateAction callbacks. When the user sends, GetAttachments runs first
 * and builds up to three attachments: the serialized current configuration, the tail of the log
 * file and a file the user picked. SendMails runs only if that whole step succeeded. The result is
 * kept in _emailSent, which is null until a send is attempted, and is returned when the dialog
 * closes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Services.HttpService;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.Models;
using Application.Core.Models.Emi;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class ReportIssueViewModel : BaseDialogViewModel<object, bool?>, IReportIssueViewModel
    {
        private string _message;
        private string _attachmentPath;
        private bool _isCriticalReportError;
        private string _acceptButtonText;
        private string _emailAddress;
        private bool _isIncludeThisConfiguration;
        private string _cancelButtonText;
        private bool _isAttachmentTooBig;
        private IList<ListItemModel> _additionalOptionsGroup;
        /// <summary>
        /// The 100 passed to the text item is kept as it stands. Edits to this item reach
        /// _emailAddress through the callback wired in AddActions.
        /// </summary>
        private readonly TextListItemModel _emailAddressListItem = new TextListItemModel(100) { Text = Resource.Email };
        private readonly CheckableListItemModel _isIncludeThisConfigurationListItem = new CheckableListItemModel { Text = Resource.IncludeThisConfiguration };
        private Action _closeAction;
        /// <summary>
        /// Three-state send result: null means no send was attempted, true means the server accepted
        /// the report, false means it did not or the post threw.
        /// </summary>
        private bool? _emailSent;
        /// <summary>
        /// Set to true only when every attachment was built without an exception. SendEmailsCommand
        /// reads it to decide whether to send at all.
        /// </summary>
        private bool _attachementsAdded;

        private readonly IEmiService _emiService;
        private readonly IHttpService _httpService;
        private readonly IFileService _fileService;
        private readonly IDataContext _context;
        private readonly ILoggerService _loggerService;
        private readonly IDeviceService _deviceService;
        /// <summary>
        /// Number of log lines taken from the end of the log file.
        /// </summary>
        private readonly int _readLastLogLines = 2000;
        /// <summary>
        /// 1024 * 1024 = 1,048,576 bytes.
        /// </summary>
        protected readonly int MaxAttachmentSize = 1024 * 1024;

        public string Message
        {
            get { return _message; }
            set { SetProperty(ref _message, value); }
        }

        public string AttachmentPath
        {
            get { return _attachmentPath; }
            set { SetProperty(ref _attachmentPath, value); }
        }

        public bool IsCriticalReportError
        {
            get { return _isCriticalReportError; }
            set { SetProperty(ref _isCriticalReportError, value); }
        }

        public string AcceptButtonText
        {
            get { return _acceptButtonText; }
            set { SetProperty(ref _acceptButtonText, value); }
        }

        public string EmailAddress
        {
            get { return _emailAddress; }
            set { SetProperty(ref _emailAddress, value); }
        }

        public bool IsIncludeThisConfiguration
        {
            get { return _isIncludeThisConfiguration; }
            set { SetProperty(ref _isIncludeThisConfiguration, value); }
        }

        public string CancelButtonText
        {
            get { return _cancelButtonText; }
            set { SetProperty(ref _cancelButtonText, value); }
        }

        public bool IsAttachmentTooBig
        {
            get { return _isAttachmentTooBig; }
            set { SetProperty(ref _isAttachmentTooBig, value); }
        }

        public IList<ListItemModel> AdditionalOptionsGroup
        {
            get { return _additionalOptionsGroup; }
            set { SetProperty(ref _additionalOptionsGroup, value); }
        }

        public ReportIssueViewModel(IEmiService emiService, IFileService fileService, IHttpService httpService, ILoggerService loggerService, IDataContext context,
            IDeviceService deviceService, bool isReportError = false, Action closeAction = null)
        {
            Title = Resource.ReportAnIssue;
            _emiService = emiService;
            _httpService = httpService;
            _fileService = fileService;
            _loggerService = loggerService;
            _context = context;
            _deviceService = deviceService;
            _closeAction = closeAction;
            InitGroups();
            AddActions();

            IsCriticalReportError = isReportError;
            AcceptButtonText = Resource.Send;
            // In critical-error mode the dismiss button reads Close instead of Cancel.
            CancelButtonText = IsCriticalReportError ? Resource.Close : Resource.Cancel1;
        }

        private void InitGroups()
        {
            AdditionalOptionsGroup = new List<ListItemModel>
            {
                _emailAddressListItem,
                _isIncludeThisConfigurationListItem
            };
        }

        private void AddActions()
        {
            // Writes the backing field directly, so no property-changed notification is raised for
            // EmailAddress. SendMails reads the field as the sender.
            _emailAddressListItem.ChangeStateAction += () => { _emailAddress = _emailAddressListItem.Value; };
            _isIncludeThisConfigurationListItem.ChangeStateAction +=
                () => { this.IsIncludeThisConfiguration = _isIncludeThisConfigurationListItem.Checked; };
        }

        /// <summary>
        /// If building the attachments fails, nothing is posted and _emailSent keeps the value set
        /// in Prepare. The dialog therefore closes with null.
        /// </summary>
        public async void SendEmailsCommand()
        {
            List<Attachment> attachments = GetAttachments();
            if (_attachementsAdded)
            {
                SendMails(attachments);
            }

            await CloseCommand(_emailSent);
        }

        public override async Task CloseCommand()
        {
            // In critical-error mode the dialog is ended through the closeAction given at
            // construction, and no result is returned.
            if (this.IsCriticalReportError)
            {
                _closeAction.Invoke();
            }
            else
            {
                await base.CloseCommand(_emailSent);
            }
        }

        /// <summary>
        /// Builds the attachments in a fixed order: configuration, log, user file. Any exception
        /// discards the partial list for sending purposes, because _attachementsAdded becomes false
        /// even though the list is still returned.
        /// </summary>
        private List<Attachment> GetAttachments()
        {
            List<Attachment> attachments = new List<Attachment>();
            try
            {
                if (IsIncludeThisConfiguration)
                {
                    // The message is published before the device is synchronized into
                    // CurrentContext, and only after that is the context read. Subscribers to
                    // PrepareConfigMessage therefore act before the configuration snapshot is
                    // taken.
                    _messenger.Publish(new PrepareConfigMessage(this));
                    _deviceService.Synchronize(_context.CurrentContext, _context.ObservableDevice);
                    var currentDevice = _context.CurrentContext;
                    var config = new EmiConfigInputModel
                    {
                        Firmware = string.Empty,
                        SerialNumber = string.Empty,
                        Type = currentDevice.Type.ToString(),
                        Config = currentDevice.Config
                    };
                    // CPX devices also carry users, smart devices and wireless devices. The
                    // wireless devices from inputs, outputs, remote controllers and smart tags are
                    // merged into one list, in that order.
                    if(currentDevice is Application.Core.Domain.Device.CpxDevice.ICpxDevice cpxDevice)
                    {
                        var smartDevices = cpxDevice.SmartDevices.ToList();
                        var devices = cpxDevice.WirelessInputs.Select(e=>e.WirelessDevice).ToList();
                        var outputWirelessDeviceIds = cpxDevice.WirelessOutputs.Select(e=>e.WirelessDevice).ToList();
                        devices.AddRange(outputWirelessDeviceIds);
                        var controllerWirelessDeviceIds = cpxDevice.RemoteControllers.Select(e=>e.WirelessDevice).ToList();
                        devices.AddRange(controllerWirelessDeviceIds);
                        var smartTaggersDeviceIds = cpxDevice.SmartTags.Select(e=>e.WirelessDevice).ToList();
                        devices.AddRange(smartTaggersDeviceIds);
                        config.Users = cpxDevice.Users;
                        config.WirelessDevices = devices;
                        config.SmartDevices = smartDevices;
                    }

                    byte[] configBytes = _emiService.Serialize(config);

                    attachments.Add(new Attachment()
                    {
                        Data = configBytes,
                        FileName = "config.emi",
                    });
                }

                if (_loggerService.IsLoggingToFile())
                {
                    string reportFilePath = _loggerService.GetLoggerFilePath();
                    string[] lines = System.IO.File.ReadAllLines(reportFilePath);
                    IEnumerable<string> lastLoggLines = lines;

                    // Example: a log with 5,000 lines skips the first 3,000 and keeps the last
                    // 2,000. A log with 2,000 lines or fewer is sent whole.
                    if (lines.Length > _readLastLogLines)
                    {
                        lastLoggLines = lines.Skip(lines.Length - _readLastLogLines);
                    }

                    // Each line is re-terminated with Environment.NewLine and encoded as UTF-8, so
                    // the line endings in the attachment follow the running platform.
                    var data = lastLoggLines.SelectMany(s => System.Text.Encoding.UTF8.GetBytes(s + Environment.NewLine)).ToArray();

                    attachments.Add(new Attachment()
                    {
                        Data = data,
                        FileName = reportFilePath.Substring(reportFilePath.LastIndexOf("\\", StringComparison.Ordinal) + 1)
                    });
                }

                // The picked file is skipped when the too-big flag is set or when no path was
                // chosen.
                if (!IsAttachmentTooBig && !string.IsNullOrEmpty(AttachmentPath))
                {
                    byte[] data = _fileService.LoadBinaryFile(AttachmentPath);
                    attachments.Add(new Attachment()
                    {
                        Data = data,
                        FileName = AttachmentPath.Substring(AttachmentPath.LastIndexOf("\\", StringComparison.Ordinal) + 1)
                    });
                }

                _attachementsAdded = true;
            }
            catch (Exception ex)
            {
                _logger.Error($"Problem with adding attachments: {ex}");
                _attachementsAdded = false;
            }

            return attachments;
        }

        private void SendMails(List<Attachment> attachments)
        {
            try
            {
                // RestSharp reports an unreachable or refusing server in the response, not by throwing.
                _emailSent = _httpService.Post("ReportIssue", new Application.Core.Models.ReportIssue()
                {
                    Sender = _emailAddress,
                    Attachments = attachments,
                    Message = this.Message
                }).IsSuccessful;
            }
            catch (Exception ex)
            {
                _logger.Error($"Problem with sending mails: {ex}");
                _emailSent = false;
            }
        }

        /// <summary>
        /// Resets the send state so that a reused dialog does not report a previous result.
        /// </summary>
        public override void Prepare(object parameter)
        {
            _attachementsAdded = false;
            _emailSent = null;
            base.Prepare();
        }
    }
}
