/*
 * Checks the update check and download of UpdateDesktopService against the server started by
 * AppServerStart. Setup files in its Updates folder are named Setup-{version}.exe. xUnit builds a
 * new instance of this class for each test, so each test gets its own server, its own folders and
 * its own reading of the running version, and Dispose stops the server and removes them. The
 * constructor registers the service lazily, so it is built on first use, inside the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Services;
using MvvmCross;
using MvvmCross.IoC;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using VALNOTEC.Config.Two.Desktop.Services.UpdateService;
using VALNOTEC.Config.Two.Tests.Start;
using Xunit;

namespace VALNOTEC.Config.Two.Tests.Shell
{
    /// <summary>
    /// The update check and download of the shell's update service, as Setup registers it, against
    /// the application server stand-in.
    /// </summary>
    [Collection("Mvx")]
    public sealed class UpdateTests : IDisposable
    {
        private readonly AppServerStart _server = new AppServerStart();
        private readonly ShellStart _shell = new ShellStart();
        private readonly Version _running;

        public UpdateTests()
        {
            Mvx.IoCProvider.LazyConstructAndRegisterSingleton<IUpdateService, UpdateDesktopService>();
            // The running version comes from the application service. The server files are named
            // after it.
            _running = Version.Parse(Mvx.IoCProvider.Resolve<IApplicationService>().GetVerion());
        }

        public void Dispose() => _server.Dispose();

        [Fact]
        public async Task ANewerVersionIsOfferedAtTheStartAndItsDownloadIsTheServedFile()
        {
            var newer = new Version(_running.Major + 1, 0, 0, 0);
            // The running version's file is also present, so the check has to pick the newer file
            // over it.
            File.WriteAllText(Path.Combine(_server.Updates, $"Setup-{_running}.exe"), "running");
            var served = Path.Combine(_server.Updates, $"Setup-{newer}.exe");
            File.WriteAllBytes(served, new byte[] { 77, 90, 0, 144 });
            string downloaded = null;
            // The download is reported through the message's FileName. The token is kept in a
            // local variable because MvvmCross ends a subscription once its token is collected.
            var token = Mvx.IoCProvider.Resolve<IMvxMessenger>().Subscribe<UpdateApplicationMessage>(m => downloaded = m.FileName);

            await _shell.Start();
            // ToArray copies Shown before filtering, because dialogs may be added while the wait
            // is checking.
            await ShellStart.Until(() => _shell.Shown.ToArray().OfType<NewApplicationVersionDialogViewModel>().Any());
            // An earlier test's start, still waiting to check, reaches this container and may
            // offer the version here too: every dialog shown offers the newer one.
            var offered = _shell.Shown.ToArray().OfType<NewApplicationVersionDialogViewModel>().ToList();
            Assert.All(offered, dialog => Assert.Equal(newer.ToString(), dialog.AvailableVersion));
            offered[0].UpdateCommand();

            await ShellStart.Until(() => downloaded != null);
            // The downloaded file must match the served file byte for byte, and its file name must
            // match as well.
            Assert.Equal(File.ReadAllBytes(served), File.ReadAllBytes(downloaded));
            Assert.Equal(Path.GetFileName(served), Path.GetFileName(downloaded));
        }

        [Fact]
        public void TheRunningVersionOnTheServerIsNotOffered()
        {
            File.WriteAllText(Path.Combine(_server.Updates, $"Setup-{_running}.exe"), "running");

            // With only the running version on the server, the check reports no update.
            Assert.False(Mvx.IoCProvider.Resolve<IUpdateService>().IsNewerVersionAvailable(false));
        }
    }
}
