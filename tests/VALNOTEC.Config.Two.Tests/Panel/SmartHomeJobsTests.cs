/*
 * Drives the smart home pages against a simulated CPX300W panel that each test's PanelDesktop
 * registers on the program's ports. Every test starts with Paired, which reads the panel's
 * configuration and starts pairing. Once the panel reports StartPairing mode, Paired makes the
 * panel signal a device so the devices page lists it. The tests then write and read device
 * settings, remove or unpair devices, write rules and run scenes. They answer each code prompt
 * with the panel's code and wait on the panel's mode, the page lists or the progress dialog
 * instead of fixed delays.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.SmartDevices;
using Application.Core.Domain.Snap.Packets;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Jallanor.Domain.Actions;
using Application.Core.Jallanor.Domain.Actions.Types.ZWave;
using Application.Core.Jallanor.Domain.Events;
using Application.Core.Jallanor.Domain.Events.Types;
using Application.Core.Jallanor.Domain.Rules;
using Application.Core.Jallanor.Domain.Scenes;
using Application.Core.Resources;
using MvvmCross;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Panel;
using VALNOTEC.Config.Two.Core.ViewModels;
using Xunit;
using static VALNOTEC.Config.Two.Tests.Panel.PanelDesktop;

namespace VALNOTEC.Config.Two.Tests.Panel
{
    [Collection("Mvx")]
    public class SmartHomeJobsTests
    {
        /// <summary>
        /// Serial number of the door sensor Paired makes the panel announce; unpairing signals it
        /// again.
        /// </summary>
        private const int DoorSerial = 4711;

        /// <summary>
        /// Each test builds its own desktop on this panel; 2468 is its code and the answer to every
        /// code prompt in these tests.
        /// </summary>
        private readonly SimulatedPanel _panel = new SimulatedPanel(DeviceType.CPX300W, 0x00BEEF01, "0200", "2468");

        [Fact]
        public async Task ASmartDevicePairedOnThePanelIsListedAndUnpairedAgain()
        {
            var desktop = new PanelDesktop(_panel);
            var devices = await Paired(desktop);
            // The page lists exactly one device, with the serial number and name the panel
            // signalled.
            Assert.Equal((DoorSerial, "Door"), (devices.SmartDeviceViewModels.Single().SmartDevice.SerialNumber, devices.SmartDeviceViewModels.Single().SmartDevice.Name));

            devices.UnpairDeviceCommand();
            await desktop.EnterCode("2468");
            // Unpairing waits for the device to signal while the panel is in ForceUnpair mode;
            // signalling the same serial number completes it.
            await Until(() => _panel.SmartMode == SnapL_ControlPanelMode.ForceUnpair);
            _panel.SmartDeviceSignals(new SmartDeviceDoorWindow { SerialNumber = DoorSerial });

            await Until(() => devices.SmartDeviceViewModels.Count == 0);
            // Once the device is gone the panel has left its smart device mode.
            Assert.Equal(SnapL_ControlPanelMode.None, _panel.SmartMode);
        }

        [Fact]
        public async Task ADoorSensorIsLinkedToTheZoneChosenOnItsPage()
        {
            var desktop = new PanelDesktop(_panel);
            var device = (await Paired(desktop)).SelectedSmartDevice;
            // The zone row on the door sensor's own page must be visible before a zone can be
            // chosen.
            var zone = (ComboBoxListItemModel)Row(device, Resource.ZoneNumber);
            Assert.True(zone.IsVisible);

            zone.SelectedItemObservable = zone.ComboBoxItems.Single(number => number.Equals(3));

            // Choosing zone 3 has already set LineIn to 2, one below the zone number, before
            // anything is written.
            Assert.Equal(2, ((ISmartDeviceInput)device.SmartDevice.BaseDevice).LineIn);
            device.WriteDeviceCommand();
            await desktop.EnterCode("2468");
            // The write is over when its progress dialog closes.
            await Until(() => desktop.Shown<ProgressDialogViewModel>() == null);
            // The current SmartDevice object is kept so the wait below can tell when the read has
            // replaced it; the new one must still have LineIn 2.
            var written = device.SmartDevice;
            device.ReadDeviceCommand();
            await desktop.EnterCode("2468");
            await Until(() => device.SmartDevice != written);
            Assert.Equal(2, ((ISmartDeviceInput)device.SmartDevice.BaseDevice).LineIn);
        }

        [Fact]
        public async Task ASmartDevicesParametersAreWrittenAndReadAndAValueOutOfItsRangeIsRefused()
        {
            var desktop = new PanelDesktop(_panel);
            var device = (await Paired(desktop)).SmartDeviceViewModels.Single();
            // The first slider of the advanced options is the parameter under test.
            var delay = device.AdvancedOptionsGroup.Items.OfType<SliderListItemModel>().First();

            delay.Value = 120;
            device.WriteDeviceAdvancedCommand();
            await desktop.EnterCode("2468");
            await Until(() => desktop.Shown<ProgressDialogViewModel>() == null);
            // Setting 0 before reading makes sure the 120 seen afterwards came back from the
            // panel.
            delay.Value = 0;
            device.ReadDeviceAdvancedCommand();
            await desktop.EnterCode("2468");
            await Until(() => delay.Value == 120);

            // A value the panel refuses: the progress dialog then shows SavingConfigurationFailed
            // instead of closing.
            delay.Value = 5000;
            device.WriteDeviceAdvancedCommand();
            await desktop.EnterCode("2468");
            await Until(() => desktop.Shown<ProgressDialogViewModel>()?.ErrorText == Resource.SavingConfigurationFailed);
        }

        [Fact]
        public async Task ASmartDeviceKeptByTheCancelledQuestionAndThenRemovedIsGoneFromThePanelAsTheRefreshedListShows()
        {
            var desktop = new PanelDesktop(_panel);
            var devices = await Paired(desktop);

            // RemoveElementsCommand asks for confirmation, and its task tells whether anything was
            // removed; cancelling gives false and the device stays listed.
            var kept = devices.RemoveElementsCommand(devices.SmartDeviceViewModels.ToList());
            await desktop.Until<ConfirmationDialogViewModel>(confirm => confirm.CancelCommand());
            Assert.False(await kept);
            Assert.Single(devices.SmartDeviceViewModels);

            var removed = devices.RemoveElementsCommand(devices.SmartDeviceViewModels.ToList());
            // Action1Command confirms, and the removal then needs the code.
            await desktop.Until<ConfirmationDialogViewModel>(confirm => confirm.Action1Command());
            await desktop.EnterCode("2468");
            Assert.True(await removed);
            // The refresh reads the device list from the panel again, so an empty list once its
            // dialog closes shows the device is gone from the panel itself, not only from the
            // page.
            devices.RefreshDeviceCommand();
            await desktop.EnterCode("2468");

            await Until(() => desktop.Shown<SmartDeviceChangeDialogViewModel>() == null);
            Assert.Empty(devices.SmartDeviceViewModels);
        }

        [Fact]
        public async Task TheRulesWrittenAreReadBackEqualAndARunSceneReachesThePanelWithItsActions()
        {
            var desktop = new PanelDesktop(_panel);
            await Paired(desktop);
            // A rule with one weekly time event and a Z-Wave switch action, kept to compare with
            // what is read back.
            var rule = new JallanorRule
            {
                Name = "Night",
                Events = new List<JallanorEvent> { new TimeEvent { DaysOfWeek = new List<JallanorDayOfWeek> { JallanorDayOfWeek.Monday }, Time = new DateTime(2000, 1, 1, 22, 30, 0) } },
                Actions = new List<JallanorAction> { new ZWaveActionSwitch { Node = 1, TurnOn = false } }
            };
            var smartHome = desktop.LeftMenu<SmartHomeViewModel>();
            smartHome.SmartHomeRulesViewModel.AddRuleCommand();
            // AddRuleCommand adds one empty rule view model, which is filled from the rule;
            // UpdateContext then puts the page's rules into the current context for writing.
            smartHome.SmartHomeRulesViewModel.SmartHomeRuleViewModels.Single().Initialize(SmartHomeRuleFactory.Get(rule));
            smartHome.UpdateContext(Context.CurrentContext);

            var write = desktop.RightMenu<WriteConfigurationDialogViewModel>();
            // ViewAppearing builds the dialog's groups: the first holds the code field, the second
            // the parts to write, where the smart home configuration is ticked.
            write.ViewAppearing();
            ((PasswordTextListItemModel)write.GeneralOptionsGroup[0]).Value = "2468";
            write.GeneralOptionsGroup[1].Items.OfType<CheckableListItemModel>().Single(i => i.Text == Resource.SmartHomeConfiguration).CheckedObservable = true;
            Assert.True(await write.StartWriteConfigurationCommand());
            // No prompt is answered for the write or this read, so both must finish without
            // asking; the single rule read back must equal the one written.
            Assert.True(await desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand());
            Assert.True(rule.Equals(Assert.Single(((ICpxDevice)Context.CurrentContext).SmartHomeConfiguration.Rules)));

            // The scene view model is built through the container with a scene of its own; running
            // it sends its action to the panel, which records each scene run as text.
            var scene = Mvx.IoCProvider.IoCConstruct<SmartHomeSceneViewModel>();
            scene.Initialize(new SmartHomeSceneObservable(new JallanorScene { Name = "Leaving", Actions = new List<JallanorAction> { new ZWaveActionSwitch { Node = 1, TurnOn = true } } }));
            scene.RunSceneCommand();
            await Until(() => _panel.ScenesRun.Count == 1);
            // The one recorded run must contain the switch action for node 1 turning on.
            Assert.Contains("ZW SWITCH 1 ON", Assert.Single(_panel.ScenesRun));
        }

        [Fact]
        public async Task AnActionAddedToARuleOffersEveryParameterOfTheChosenDeviceUnticked()
        {
            var desktop = new PanelDesktop(_panel);
            // Pairs a dimmer with serial number 4712 in place of the door sensor.
            var devices = await Paired(desktop, new SmartDeviceDimmer { SerialNumber = 4712, Name = "Lamp", Manufacturer = 0x010F });
            var rules = desktop.LeftMenu<SmartHomeViewModel>().SmartHomeRulesViewModel;
            rules.AddRuleCommand();
            rules.SmartHomeRuleViewModels.Single().AddActionCommand();
            // SetContentCommand(0) picks the first option of the add-action dialog, after which
            // the property selection dialog is shown.
            await desktop.Until<SmartHomeAddActionViewModel>(add => add.SetContentCommand(0));
            await Until(() => desktop.Shown<SmartHomeAddActionSelectPropertiesViewModel>() != null);

            var properties = desktop.Shown<SmartHomeAddActionSelectPropertiesViewModel>();
            // The action offers exactly as many parameters as the device page shows visible, none
            // ticked, and it cannot be saved yet.
            Assert.Equal(devices.SmartDeviceViewModels.Single().ParametersGroup.Items.Count(i => i.IsVisible), properties.ParametersGroup.Count);
            Assert.DoesNotContain(properties.ParametersGroup, p => p.IsSelected);
            Assert.False(properties.CanSaveAction);
        }

        /// <summary>
        /// Reads the panel and pairs a smart device (a door sensor unless another is given) through
        /// the smart devices page.
        /// </summary>
        private async Task<SmartHomeDevicesViewModel> Paired(PanelDesktop desktop, SmartDevice signal = null)
        {
            // Reads the configuration first, answering the one code prompt.
            Assert.True(await desktop.WithCodes(desktop.RightMenu<ReadConfigurationViewModel>().StartReadConfigurationCommand(), "2468"));
            var devices = desktop.LeftMenu<SmartHomeViewModel>().SmartHomeDevicesViewModel;
            devices.PairDeviceCommand();
            await desktop.EnterCode("2468");
            // The device signals only once the panel has entered pairing mode after the code was
            // accepted.
            await Until(() => _panel.SmartMode == SnapL_ControlPanelMode.StartPairing);
            // The default door sensor carries a name and manufacturer so the listed device can be
            // checked against them.
            _panel.SmartDeviceSignals(signal ?? new SmartDeviceDoorWindow { SerialNumber = DoorSerial, Name = "Door", Manufacturer = 0x010F });
            // Pairing is done when the page lists the device.
            await Until(() => devices.SmartDeviceViewModels.Count == 1);
            return devices;
        }
    }
}
