using System;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Factories;
using Application.Core.Interfaces.SerialPort;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class InfoViewModel : BaseDialogViewModel
    {
        private readonly IUpdateService _updateService;
        private readonly IApplicationService _applicationService;

        private string _version;

        public string Version
        {
            get => _version;
            set => SetProperty(ref _version, value);
        }

        private string _availableVersion;

        public string AvailableVersion
        {
            get => _availableVersion;
            set => SetProperty(ref _availableVersion, value);
        }

        public override string Title => $"{Constants.AppName} - {Resource.Info}";

        /// <summary>
        /// The year is taken from the local clock each time the text is read.
        /// </summary>
        public string CopyrightText => Resource.CopyrightTemplate.Replace("{0}", DateTime.Now.Year.ToString());

        public InfoViewModel(
            IApplicationService applicationService,
            IUpdateService updateService)
        {
            _updateService = updateService;
            _applicationService = applicationService;

            // The update check runs in the background after a one-second delay, so construction is
            // not held up. AvailableVersion stays null when no newer version exists and is set on
            // the GUI thread otherwise.
            Task.Run(() =>
            {
                Thread.Sleep(1000);
                if (_updateService.IsNewerVersionAvailable(false))
                {
                    WindowHelper.ExecuteOnGuiThread(() => { AvailableVersion = _updateService.GetAvaliableVersion();});
                }
            });
        }

        public override void ViewAppearing()
        {
            // The version is read again each time the view appears.
            Version = _applicationService.GetVerion();
        }
        
        public async void ReportIssueCommand()
        {
            var viewModel = Mvx.IoCProvider.Resolve<IReportIssueViewModel>() as ReportIssueViewModel;
            var result = await _navigationService.Navigate(viewModel);

            // No snack bar is shown after a critical report error or when the result is null.
            if (!viewModel.IsCriticalReportError)
            {
                if (result == true)
                {
                    _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.EmailHasBeenSent)));
                }
                else if(result == false)
                {
                    _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.CanNotSendEmail)));
                }
            }
           
        }

        public void UpdateCommand()
        {
            _updateService.Update();
        }
    }
}
