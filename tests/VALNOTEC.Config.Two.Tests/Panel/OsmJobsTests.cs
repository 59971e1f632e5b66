/*
 * Runs the program's configuration and event-history jobs against a RelayServer that relays to
 * simulated panels, with no panel on the desktop's own ports. Each test adds a connection to that
 * server through the connection settings pages (AddOsmConnection), starts a job from the right
 * menu and answers its prompts in order through PanelDesktop.WithAnswers. WithAnswers waits for
 * each new PasswordDialogViewModel, fills it and presses OK. A first read asks for the serial
 * number and code, then for the server password. The tests check what the prompt shows on retries
 * and what ends up in the shared data context.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Monitor;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using MvvmCross;
using OsmServer;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using Xunit;
using static VALNOTEC.Config.Two.Tests.Panel.PanelDesktop;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    /// <summary>
    /// The jobs with an OSM server connection added in the connection settings, pointing at the
    /// OSM server stand-in that has the simulated panel.
    /// </summary>
    [Collection("Mvx")]
    public sealed class OsmJobsTests : IDisposable
    {
        /// <summary>
        /// Serial and Code are the values the simulated panel is built with; a prompt must receive
        /// them as Serial.ToString() and Code to reach that panel.
        /// </summary>
        private const uint Serial = 0x00C0FFEE;
        /// <summary>
        /// Server password given to RelayServer; a prompt answered with anything else comes back
        /// with IsFirstTry false.
        /// </summary>
        private const string Password = "osm-secret";
        private const string Code = "2468";

        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX230NWB, Serial, "0105", Code);
        private RelayServer _server;
        /// <summary>
        /// Built with no panel, so no serial port adapters are registered and every panel exchange
        /// here goes through the server. Field initializers run before the constructor, so the
        /// program starts before _server exists; the server's port is only read later, in
        /// AddOsmConnection.
        /// </summary>
        private readonly PanelDesktop _desktop = new PanelDesktop(null);

        public OsmJobsTests()
        {
            // The port is not fixed here; AddOsmConnection types _server.Port into the connection
            // form.
            _server = new RelayServer(0, Password, _panel);
        }

        public void Dispose()
        {
            // xUnit builds a new instance for each test, so each test gets its own server and
            // releases it here, including the replacement made in
            // EachReadAsksForThePanelAndReachesTheOneNamed.
            _server.Dispose();
        }

        [Fact]
        public async Task AWrongPasswordIsAskedForAgainAndAnUnknownSerialNumberOrAWrongCodeGetsTheOsmDataPrompt()
        {
            await AddOsmConnection();

            // Five prompts in order: an unknown serial number with the right code, a wrong
            // password, the right password, the same prompt flagged with ProblemWithSerialNumber,
            // then with InvalidAccessCode. If the job asked for fewer, WithAnswers would time out
            // waiting for the next prompt; Assert.True checks the job's own result.
            Assert.True(await _desktop.WithAnswers(_desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(),
                p => (p.SerialNumber, p.Code) = ("12345", Code),
                p => p.Password = "wrong",
                p =>
                {
                    Assert.False(p.IsFirstTry);
                    p.Password = Password;
                },
                p =>
                {
                    // The unknown serial number is reported after the password has passed; the
                    // retry gives the right serial number with the wrong code 1357 so the code
                    // check is reached next.
                    Assert.Equal(Resource.ProblemWithSerialNumber, p.ExtraInfo);
                    (p.SerialNumber, p.Code) = (Serial.ToString(), "1357");
                },
                p =>
                {
                    Assert.Equal(Resource.InvalidAccessCode, p.ExtraInfo);
                    p.Code = Code;
                }));

            Assert.Equal(Serial, Context.CurrentContext.SerialNumber);
            // The read is expected to return the blank CPX230NWB configuration; Holds accepts
            // extra parameters the pages derive.
            Holds(Blank(DeviceType.CPX230NWB), Context.CurrentContext.Config);
        }

        [Fact]
        public async Task TheConfigurationIsReadAndWrittenBackThroughTheServer()
        {
            await ReadThroughTheServer();
            // Sets the first SIM card PIN row of the control panel settings page to 4321;
            // UpdateContext copies the page into the current context so the write carries the
            // change.
            var page = _desktop.LeftMenu<ControlPanelSettingsViewModel>();
            ((TextListItemModel)Row(page, Resource.SimCardPinTemplate.Replace("{0}", "1"))).Value = "4321";
            page.UpdateContext(Context.CurrentContext);
            // One prompt, accepted as it stands: after the first read it already holds the serial
            // number and code, as the next test checks.
            Assert.True(await _desktop.WithAnswers(ConfigurationJobsTests.Write(_desktop), p => { }));
            // Kept so the second read, again one unchanged prompt, can be compared with what was
            // written.
            var written = Context.CurrentContext.Config;

            Assert.True(await _desktop.WithAnswers(_desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), p => { }));
            Holds(written, Context.CurrentContext.Config);
        }

        [Fact]
        public async Task EachReadAsksForThePanelAndReachesTheOneNamed()
        {
            _server.Dispose();
            // The first server is disposed before the field is replaced, so the fixture's Dispose
            // releases only the new one, which serves two panels: the second is a CPX200NB at
            // Serial + 1.
            _server = new RelayServer(0, Password, _panel, new SimulatedPanel(DeviceType.CPX200NB, Serial + 1, "0105", Code));
            await ReadThroughTheServer();

            Assert.True(await _desktop.WithAnswers(_desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), p =>
            {
                // A second read prefills the last serial number and code and counts as a first
                // try; changing only the serial number reaches the other panel, and the job
                // finishes without a password prompt.
                Assert.Equal((Serial.ToString(), Code, true), (p.SerialNumber, p.Code, p.IsFirstTry));
                p.SerialNumber = (Serial + 1).ToString();
            }));

            Assert.Equal((DeviceType.CPX200NB, Serial + 1), (Context.CurrentContext.Type, Context.CurrentContext.SerialNumber));
        }

        [Fact]
        public async Task TheEventsHistoryIsReadThroughTheServer()
        {
            await ReadThroughTheServer();
            // Reported after the read, so the history job has to fetch it from the panel through
            // the server.
            _panel.Report(MonitorEventClass.Event, 1, 5);

            var history = _desktop.RightMenu<EventsHistoryViewModelBase>();
            history.StartConnectionCommand();
            await _desktop.Answer(p => { });
            // Reading is over once at least one sector is counted and IsReadingHistory is false;
            // the last entry must then be the event reported above.
            await PanelDesktop.Until(() => history.SectorCount > 0 && !history.IsReadingHistory);

            Assert.Equal(Resource.MonitorEventEvent_NOTIFICATION__Notifications__CLIP, history.LogEvents.Last().Text);
        }

        [Fact]
        public async Task AServerThatCannotBeReachedIsToldAsAnOsmConnectionError()
        {
            await AddOsmConnection();
            // The connection is saved but nothing listens any more; the prompt is still shown, and
            // the failure is reported after it is answered.
            _server.Dispose();

            var history = _desktop.RightMenu<EventsHistoryViewModelBase>();
            history.StartConnectionCommand();
            await _desktop.Answer(p => (p.SerialNumber, p.Code) = (Serial.ToString(), Code));
            while (_desktop.Shown<InfoDialogViewModel>() == null)
            {
                await Task.Delay(10);
            }

            Assert.Equal(Resource.OsmConnectionError, _desktop.Shown<InfoDialogViewModel>().InfoMessage);
        }

        private async Task ReadThroughTheServer()
        {
            await AddOsmConnection();
            // The two prompts of a first read: serial number with code, then the server password.
            Assert.True(await _desktop.WithAnswers(_desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(),
                p => (p.SerialNumber, p.Code) = (Serial.ToString(), Code), p => p.Password = Password));
        }

        /// <summary>
        /// Adds the OSM server connection in the connection settings and saves it as selected.
        /// </summary>
        private async Task AddOsmConnection()
        {
            var settings = (ConnectionSettingsBaseViewModel)Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();
            settings.AddConnectionCommand();
            // Resolved after AddConnectionCommand, which opens the add dialog this test fills.
            var add = (AddConnectionBaseViewModel)Mvx.IoCProvider.Resolve<IAddConnectionViewModel>();
            // The four text rows are filled by position with OSM, the loopback address, the
            // server's port and primary, so a change in the form's row order would put values in
            // the wrong fields.
            var fields = add.ConnectionDefinitionGroup.OfType<TextListItemModel>().ToArray();
            fields[0].Value = "OSM";
            fields[1].Value = "127.0.0.1";
            fields[2].Value = _server.Port.ToString();
            fields[3].Value = "primary";
            add.AddConnectionCommand();
            // Waits for the new connection to appear in the list before saving it as the
            // selection.
            while (settings.ConnectionsGroup.Count == 0)
            {
                await Task.Delay(10);
            }

            settings.SaveConfigurationCommand();
        }
    }
}
