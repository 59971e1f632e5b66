using System;
using System.Windows;
using VALNOTEC.Config.Two.Desktop.Utils;
using Application.Core.Models;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Desktop.Messages;
using VALNOTEC.Config.Two.Desktop.ViewModels;
using VALNOTEC.Config.Two.Desktop.ViewModels.CommunicationViewModels.EventsHistoryViewModels;
using MvvmCross;
using MvvmCross.Base;
using MvvmCross.Navigation;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;
using NLog;

namespace VALNOTEC.Config.Two.Desktop
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : MvxApplication
    {
        /// <summary>
        /// OnActivated fires every time the app gains focus. This flag makes startup-argument
        /// routing run only once.
        /// </summary>
        private bool _setupComplete;

        public App()
        {
            Timer.SetTime(DateTime.Now);
        }

        protected override void OnActivated(EventArgs e)
        {
            if (!_setupComplete)
            {
                // Set by MvxApplication_Startup, which runs before the first activation.
                var args = MainWindowHelper.StartupArgs;
                var nlog = LogManager.GetCurrentClassLogger();
                nlog.Info("Arguments: " + string.Join(" ", args));
                if (args.Length > 0)
                {
                    // Only the first argument is routed. Any others are logged only.
                    var fileExtension = Mvx.IoCProvider.Resolve<IFileService>().GetExtensionFromPath(args[0]);
                    var navigationService = Mvx.IoCProvider.Resolve<IMvxNavigationService>();
                    
                    switch (fileExtension)
                    {
                        case FileExtension.Xml:
                        case FileExtension.Cpx:
                        case FileExtension.Json:
                        case FileExtension.cfguw:
                            // Configuration files are not loaded here. They are handed to
                            // subscribers of LoadConfigFromArgsMessage.
                            Mvx.IoCProvider.Resolve<IMvxMessenger>().Publish(new LoadConfigFromArgsMessage(this, args, fileExtension));
                            break;
                        case FileExtension.Srec:
                        case FileExtension.AEufw:
                        case FileExtension.SmartHomeEufw:
                        case FileExtension.EFIZ:
                        case FileExtension.Firmware:
                            // If the resolved view model is not the desktop type, the file is
                            // ignored.
                            if (Mvx.IoCProvider.Resolve<IFirmwareUpdateViewModel>() is FirmwareUpdateDesktopViewModel firmwareUpdateDesktopViewModel)
                            {
                                firmwareUpdateDesktopViewModel.FilePath = args[0];
                                navigationService.Navigate(firmwareUpdateDesktopViewModel);
                            }
                            break;
                        case FileExtension.Bmp:
                        case FileExtension.Png:
                        case FileExtension.CSV:
                        case FileExtension.LOG:
                            var eventsWindow = Mvx.IoCProvider.Resolve<IEventsHistoryViewModel>();
                            if (eventsWindow is EventsHistoryDesktopViewModel historyWindow)
                            {
                                navigationService.Navigate(historyWindow);
                                // The import is queued on the main thread after navigation and is
                                // not awaited here.
                                Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(async () =>
                                {
                                    await historyWindow.ImportFromFile(args[0]);
                                });    
                            }
                            break;
                    }
                }
                
                // Set even when there are no arguments or the extension is unhandled, so routing
                // is never retried.
                _setupComplete = true;
            }
            
            base.OnActivated(e);
        }

        private void MvxApplication_Startup(object sender, StartupEventArgs e)
        {
            MainWindowHelper.StartupArgs = e.Args;
        }
    }
}
