/*
 * Each test sends an issue report through the app to a local AppServerStart and checks what the
 * server stored. Report starts the desktop core, creates a CPX230NWB configuration and sets a SIM
 * PIN. It then drives the report dialog and returns the snackbar text. The first test decodes the
 * attached configuration to find the PIN again.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Newtonsoft.Json;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Tests.Panel;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.ViewModels
{
    /// <summary>
    /// xUnit never runs tests of the same collection in parallel, and these tests share the static
    /// Mvx.IoCProvider.
    /// </summary>
    [Collection("Mvx")]
    public sealed class ReportIssueTests : IDisposable
    {
        /// <summary>
        /// xUnit makes a new class instance per test, so each test gets its own server, disposed
        /// after it.
        /// </summary>
        private readonly AppServerStart _server = new AppServerStart();

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task AReportWithTheConfigurationAndAFileIsSentAndTheServerStoresItWithItsDescriptionAndAttachments()
        {
            var file = Path.Combine(_server.Updates, "photo.png");
            File.WriteAllBytes(file, new byte[] { 7, 0, 255 });

            // The description is non-empty and a file is given, so the success notice is expected.
            Assert.Equal(Resource.EmailHasBeenSent, await Report("The siren stays silent", file));

            // Assert.Single requires exactly one stored report file.
            var stored = JsonConvert.DeserializeObject<ReportIssue>(File.ReadAllText(Assert.Single(Directory.GetFiles(_server.Reports))));
            Assert.Equal("The siren stays silent", stored.Message);
            var attachments = stored.Attachments.ToDictionary(a => Path.GetFileName(a.FileName), a => a.Data);
            Assert.Equal(new[] { "config.emi", "photo.png" }, attachments.Keys);
            // The PIN typed in Report has to come back out of the configuration attachment, which
            // shows the edited configuration was attached and not a fresh one.
            var config = Mvx.IoCProvider.Resolve<IEmiService>().Deserialize(attachments["config.emi"]);
            Assert.Equal("CPX230NWB", config.Type);
            Assert.Equal("4321", Mvx.IoCProvider.Resolve<IMemoryMapService>().GetParam<CpxSim1CardPin>(config.Config).Value);
            Assert.Equal(new byte[] { 7, 0, 255 }, attachments["photo.png"]);
        }

        [Fact]
        public async Task AReportWithAnEmptyDescriptionIsRefusedAndTheUserIsToldItWasNotSent()
        {
            // With an empty description the failure notice comes back and the server folder stays
            // empty.
            Assert.Equal(Resource.CanNotSendEmail, await Report("", null));

            Assert.Empty(Directory.GetFiles(_server.Reports));
        }

        /// <summary>
        /// Starts the app with a new CPX230NWB configuration, types a SIM PIN on the settings page
        /// left open, opens the report dialog from the info page, fills it in, sends it and returns the notice the user is shown.
        /// </summary>
        private static async Task<string> Report(string message, string file)
        {
            // A new start per report, with the default connection type, so no state is carried
            // over from an earlier test.
            var desktop = new DesktopStart();
            await desktop.Start();
            var newConfiguration = Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            // Single throws unless exactly one control panel of type CPX230NWB is offered.
            newConfiguration.NewConfigurationCommand(newConfiguration.ControlPanels.Single(d => d.Type == DeviceType.CPX230NWB));
            // The main view model is the first view shown after start.
            var main = (MainViewModel)desktop.Shown[0];
            var settings = main.LeftMenuTabs.Select(t => t.Content).OfType<ControlPanelSettingsViewModel>().Single();
            main.SetContentCommand(main.LeftMenuTabs.First(t => t.Content == settings));
            // The page shown is the one whose edits the main view model brings into the configuration.
            var shownPages = (System.Collections.IEnumerable)typeof(MainViewModel).GetField("_updateQueue", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(main);
            // Polls until the settings page shows up in the field read above.
            await ShellStart.Until(() => shownPages.Cast<object>().Contains(settings));
            settings.ViewAppearing();
            ((TextListItemModel)PanelDesktop.Row(settings, Resource.SimCardPinTemplate.Replace("{0}", "1"))).Value = "4321";
            var notice = new TaskCompletionSource<string>();
            // Subscribing before the send keeps an early notice from being missed; TrySetResult
            // keeps only the first message, and the token unsubscribes when the method ends.
            using var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<SnackBarMessage>(m => notice.TrySetResult(m.SnackBarMessageModel.Message));

            Mvx.IoCProvider.IoCConstruct<InfoViewModel>().ReportIssueCommand();
            // The report dialog is expected to be the last view shown.
            var report = Assert.IsAssignableFrom<ReportIssueViewModel>(desktop.Shown.Last());
            report.Message = message;
            report.IsIncludeThisConfiguration = true;
            report.AttachmentPath = file;
            report.SendEmailsCommand();

            // WaitAsync throws TimeoutException if no notice arrives within 30 seconds.
            return await notice.Task.WaitAsync(TimeSpan.FromSeconds(30));
        }
    }
}
