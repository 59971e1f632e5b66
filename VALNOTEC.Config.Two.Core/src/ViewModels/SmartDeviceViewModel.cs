/*
 * A settings view model for one smart device: it keeps the device as an observable, a name field,
 * zone and output combo boxes, and one slider per advanced parameter. Initialize must run before
 * the view appears, because it clears the device's zone and output links and builds the sliders
 * from the device's parameters. Each time the view appears, the zone and output choices are
 * rebuilt from the panel's observable device, leaving out numbers that other inputs or outputs
 * already use. The write commands first copy the field and slider values into BaseDevice and then
 * pass the resulting sections to a write dialog. The read commands either rebuild the observable
 * or only update the sliders. UpdateContext saves the same values and adds the device to a CPX
 * device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.Inputs;
using Application.Core.Domain.Outputs;
using Application.Core.Domain.Snap.Packets;
using Application.Core.Domain.SmartDevices;
using Application.Core.Factories;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using Application.Core.MvvmApp;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmartDeviceViewModel : BaseViewModel, ISearchViewModel, IContextUpdater
    {
        /// <summary>
        /// Passed as the third argument of StartReadSmartDevice in ReadDeviceCommand only; the
        /// advanced read passes parameter ids instead.
        /// </summary>
        private const int ReadSmartDeviceBasicParams = 1;

        #region Fields

        private GroupListItemModel _generalOptionsGroup = new GroupListItemModel { Text = Resource.Details };
        private GroupListItemModel _parametersGroup = new GroupListItemModel { Text = Resource.Parameters };
        private GroupListItemModel _statusOptionsGroup = new GroupListItemModel { Text = Resource.Status };
        private GroupListItemModel _advancedOptionsGroup = new GroupListItemModel { Text = Resource.AdvancedParameters };

        private SmartDeviceObservable _smartDevice;

        /// <summary>
        /// Only UpdateZoneNumberList sets whether this combo is visible: it is shown only when
        /// BaseDevice is an ISmartDeviceInput.
        /// </summary>
        private readonly ComboBoxListItemModel _zoneNumber = new ComboBoxListItemModel { Text = Resource.ZoneNumber };
        /// <summary>
        /// Only UpdateOutputNumberList sets whether this combo is visible: it is shown only when
        /// BaseDevice is an ISmartDeviceOutput.
        /// </summary>
        private readonly ComboBoxListItemModel _outputNumber = new ComboBoxListItemModel { Text = Resource.Output };
        private readonly TextListItemModel _name = new TextListItemModel(31) { Text = Resource.Name };

        protected bool noActions;

        protected readonly IDataContext _context;

        private readonly ISmartDeviceService _smartDeviceService;
        private readonly IAppConfigurationService _appConfigurationService;

        #endregion

        #region FrontToBackProperties

        public GroupListItemModel GeneralOptionsGroup
        {
            get { return _generalOptionsGroup; }
            set { SetProperty(ref _generalOptionsGroup, value); }
        }

        public GroupListItemModel ParametersGroup
        {
            get { return _parametersGroup; }
            set { SetProperty(ref _parametersGroup, value); }
        }

        public GroupListItemModel StatusOptionsGroup
        {
            get { return _statusOptionsGroup; }
            set { SetProperty(ref _statusOptionsGroup, value); }
        }

        public GroupListItemModel AdvancedOptionsGroup
        {
            get { return _advancedOptionsGroup; }
            set { SetProperty(ref _advancedOptionsGroup, value); }
        }

        public SmartDeviceObservable SmartDevice
        {
            get { return _smartDevice; }
            set { SetProperty(ref _smartDevice, value); }
        }

        /// <summary>
        /// Recomputed on every read from AdvancedOptionsGroup.Items, so it always reflects the
        /// current sliders, in the same order as SmartDevice.AdvancedParameters after Initialize.
        /// </summary>
        private IList<SliderListItemModel> AdvancedControls =>
            (AdvancedOptionsGroup.Items)
            .OfType<SliderListItemModel>()
            .ToList();

        /// <summary>
        /// Keeps only enabled sliders, that is, parameters that are not read-only. It therefore
        /// lines up by position with the Where(p =&gt; !p.IsReadOnly) array in
        /// WriteDeviceAdvancedCommand. For example, with parameters A (writable), B (read-only) and
        /// C (writable), both lists hold A then C.
        /// </summary>
        private IList<uint> AdvancedControlsWriteValues =>
            AdvancedControls
            .Where(s => s.IsEnabled)
            .Select(s => (uint)s.Value)
            .ToList();

        #endregion

        #region BackToFrontProperties

        public override string Title => SmartDevice.DisplayNameFull;

        public double? Infinity => double.NaN;
        public bool AdvancedParametersRead { get; private set; }

        #endregion

        #region Constructors

        /// <summary>
        /// The groups and the name action are set up before any device is given. An empty
        /// SmartDeviceObservable is assigned so that Title and Search have an object to read before
        /// Initialize runs.
        /// </summary>
        public SmartDeviceViewModel(IDataContext context, ISmartDeviceService smartDeviceService, IAppConfigurationService appConfigurationService)
        {
            _context = context;
            _smartDeviceService = smartDeviceService;
            _appConfigurationService = appConfigurationService;

            InitializeGroups();
            AddActions();

            SmartDevice = new SmartDeviceObservable();
        }

        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _name,
                _zoneNumber,
                _outputNumber
            };

            ParametersGroup.Items = new List<ListItemModel>();
            StatusOptionsGroup.Items = new List<ListItemModel>();
            AdvancedOptionsGroup.Items = new List<ListItemModel>();
        }

        #endregion

        #region Seach

        /// <summary>
        /// Adds the general and parameter groups plus five technical lines as search hits. Each hit
        /// is labelled with the device Name, or with DisplayName when Name is null or empty.
        /// </summary>
        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, GeneralOptionsGroup, searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);
            SearchAssistant.AddGroup(sender, ParametersGroup, searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);

            SearchAssistant.AddSearchElement(sender, Resource.TechnicalInformation, $"{Resource.ProductID}: {SmartDevice.SerialNumber}", searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);
            SearchAssistant.AddSearchElement(sender, Resource.TechnicalInformation, Resource.ProductTypeID + ": " + SmartDevice.TypeIdText, searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);
            SearchAssistant.AddSearchElement(sender, Resource.TechnicalInformation, Resource.Manufacturer + ": " + SmartDevice.ManufacturerText, searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);
            SearchAssistant.AddSearchElement(sender, Resource.TechnicalInformation, $"{Resource.NodeNumber}: {SmartDevice.Node}", searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);
            SearchAssistant.AddSearchElement(sender, Resource.TechnicalInformation, Resource.DeviceClass + ": " + Functions.EnumDescriptionToString(SmartDevice.Class), searchedElementGroup, message.SearchText, string.IsNullOrEmpty(SmartDevice.Name) ? SmartDevice.DisplayName : SmartDevice.Name, this);
        }

        #endregion

        #region Actions

        private void AddActions()
        {
            // Typing in the name field writes only to the observable's Name. BaseDevice.Name is
            // updated later, in SaveParameters.
            _name.ChangeStateAction = () => SmartDevice.Name = _name.Value;
        }

        #endregion

        /// <summary>
        /// Read-only parameters become disabled sliders. ExtraData keeps the parameter so that
        /// ReadDeviceAdvancedCommand can find the slider again. As an example, a MaxValue of 100
        /// gives a LargeChange of 10.
        /// </summary>
        private SliderListItemModel SliderControlFromParameter(SmartDeviceAdvancedParameter parameter)
        {
            return new SliderListItemModelTwoRows
            {
                Text = parameter.Name,
                Info = parameter.Info,
                IsEnabled = !parameter.IsReadOnly,
                Min = parameter.MinValue,
                Max = parameter.MaxValue,
                Value = parameter.Value,
                SmallChange = 1,
                LargeChange = parameter.MaxValue / 10,
                ExtraData = parameter
            };
        }

        public virtual void Initialize(SmartDeviceObservable smartDevice)
        {
            SmartDevice = smartDevice;

            // Setting the link to -1 means "none". This changes the BaseDevice that was passed in,
            // so the combos start on None until the user picks a number.
            if (SmartDevice.BaseDevice is ISmartDeviceInput smartInput)
                smartInput.LineIn = -1;
            if (SmartDevice.BaseDevice is ISmartDeviceOutput smartOutput)
                smartOutput.LineOut = -1;

            _name.Value = smartDevice.Name;
            _name.Hint = smartDevice.DisplayName;

            // Sliders take their range and their read-only flag from the observable's parameters.
            // Their values are then replaced by index from BaseDevice.AdvancedParameters, so that
            // list needs at least as many entries as there are sliders.
            AdvancedOptionsGroup.Items = SmartDevice.AdvancedParameters.Select(p => (ListItemModel)SliderControlFromParameter(p)).ToList();
            for (int i = 0; i < AdvancedOptionsGroup.Items.Count; i++)
            {
                (AdvancedOptionsGroup.Items[i] as SliderListItemModel).Value = SmartDevice.BaseDevice.AdvancedParameters[i];
            }

            // Stays false until ReadDeviceAdvancedCommand finishes a successful read.
            AdvancedParametersRead = false;
            RaisePropertyChanged(() => AdvancedParametersRead);
        }

        /// <summary>
        /// The choices are rebuilt on every appearance, so zones or outputs taken elsewhere in the
        /// meantime are left out.
        /// </summary>
        public override void ViewAppearing()
        {
            UpdateZoneNumberList();
            UpdateOutputNumberList();
        }

        private void UpdateZoneNumber()
        {
            if (!(SmartDevice.BaseDevice is ISmartDeviceInput smartInput))
                return;

            if (_zoneNumber.ComboBoxItems.Count == 0 || _zoneNumber.SelectedItemObservable == null)
                return;

            // Combo entries are either the None string or a one-based int, while LineIn is
            // zero-based. Choosing 3 stores 2, and choosing None stores -1.
            int zone = _zoneNumber.SelectedItemObservable.ToString() == Resource.None ? -1 : (int)_zoneNumber.SelectedItemObservable - 1;

            // The link is written only when it changes, so setting the same selection again has no
            // effect.
            if (smartInput.LineIn != zone)
                smartInput.LineIn = zone;
        }

        private void UpdateZoneNumberList()
        {
            var device = SmartDevice.BaseDevice;
            if (!(device is ISmartDeviceInput smartInput))
            {
                _zoneNumber.IsVisible = false;
                return;
            }
            _zoneNumber.IsVisible = true;

            int cnt = _context.ObservableDevice.Counts.Zones;

            var zoneList = new List<object>(cnt)
            {
                Resource.None
            };

            // Candidate i is zero-based. Because && binds tighter than ||, i is kept when no
            // wireless input, wireless output, wired input or smart input uses it, or when it is
            // this device's own LineIn. For example, with 4 zones, a wired input with id 0 and
            // this device on LineIn 2, the list is None, 2, 3, 4.
            int i = 0;
            while (i < cnt)
            {
                if (!_context.ObservableDevice.WirelessInputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.WirelessOutputs.Any(el => el.WirelessDevice.Number == i) &&
                    !_context.ObservableDevice.WiredInputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceInput>().Any(el => el.LineIn == i) ||
                    smartInput.LineIn == i)
                {
                    zoneList.Add(i + 1);
                }
                i++;
            }

            // The handler is detached while the items are replaced, so the reset does not write
            // back into LineIn. Any write caused by setting SelectedItem below maps to the current
            // LineIn, so the compare in UpdateZoneNumber skips it.
            _zoneNumber.ChangeStateAction -= UpdateZoneNumber;
            _zoneNumber.ComboBoxItems = zoneList;
            _zoneNumber.ChangeStateAction += UpdateZoneNumber;
            // Skip(1) passes over the None string before the (int) cast, which would throw on a
            // string. If LineIn is not in the list, for example when it is at or above the zone
            // count, FirstOrDefault leaves the selection null.
            if (smartInput.LineIn >= 0)
                _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems.Skip(1).FirstOrDefault(o => (int)o == smartInput.LineIn + 1);
            else
                _zoneNumber.SelectedItem = _zoneNumber.ComboBoxItems.First();
        }

        private void UpdateOutputNumber()
        {
            if (!(SmartDevice.BaseDevice is ISmartDeviceOutput smartOutput))
                return;

            if (_outputNumber.ComboBoxItems.Count == 0 || _outputNumber.SelectedItemObservable == null)
                return;

            var output = _outputNumber.SelectedItemObservable.ToString() == Resource.None ? -1 : (int)_outputNumber.SelectedItemObservable - 1;

            if (smartOutput.LineOut != output)
                smartOutput.LineOut = output;
        }

        private void UpdateOutputNumberList()
        {
            var device = SmartDevice.BaseDevice;
            if (!(device is ISmartDeviceOutput smartOutput))
            {
                _outputNumber.IsVisible = false;
                return;
            }
            _outputNumber.IsVisible = true;

            IObservableDevice observableDevice = _context.ObservableDevice;
            // Output numbers cover wireless and wired outputs together. For example, 2 wireless
            // and 3 wired outputs give candidates 0 to 4, shown as 1 to 5.
            int cnt = observableDevice.Counts.WirelessOutputs + observableDevice.Counts.WiredOutputs;

            var outputsList = new List<object>(cnt)
            {
                Resource.None
            };

            int i = 0;
            while (i < cnt)
            {
                // This uses the same precedence as the zone list: a number is free when no
                // wireless output, wired output or smart output uses it, and this device's own
                // LineOut is always kept.
                if (!_context.ObservableDevice.WirelessOutputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.WiredOutputs.Any(el => el.Id == i) &&
                    !_context.ObservableDevice.SmartDevices.OfType<ISmartDeviceOutput>().Any(el => el.LineOut == i) ||
                    smartOutput.LineOut == i)
                {
                    outputsList.Add(i + 1);
                }
                i++;
            }

            // The detach and reattach order matches UpdateZoneNumberList, and so does the Skip(1)
            // that avoids casting the None string.
            _outputNumber.ChangeStateAction -= UpdateOutputNumber;
            _outputNumber.ComboBoxItems = outputsList;
            _outputNumber.ChangeStateAction += UpdateOutputNumber;
            if (smartOutput.LineOut >= 0)
                _outputNumber.SelectedItem = _outputNumber.ComboBoxItems.Skip(1).FirstOrDefault(o => (int)o == smartOutput.LineOut + 1);
            else
                _outputNumber.SelectedItem = _outputNumber.ComboBoxItems.First();
        }

        /// <summary>
        /// Here it refreshes only the name field. Sliders and combos are not touched.
        /// </summary>
        protected virtual void UpdateViewWith(SmartDeviceObservable smartDevice)
        {
            _name.Value = smartDevice.Name;
        }

        /// <summary>
        /// Copies every slider value, read-only ones included, into BaseDevice in Items order. It
        /// runs before a basic write and inside UpdateContext.
        /// </summary>
        protected virtual void SaveParameters()
        {
            SmartDevice.BaseDevice.Name = SmartDevice.Name;
            // Save advanced parameters
            SmartDevice.BaseDevice.AdvancedParameters = (AdvancedOptionsGroup.Items).OfType<SliderListItemModel>().Select(s => (uint)s.Value).ToList();
        }

        /// <summary>
        /// The basic write has no OSM server check. The success snackbar appears only when the
        /// dialog reports true; on failure nothing is shown here.
        /// </summary>
        public async void WriteDeviceCommand()
        {
            SaveParameters();

            ICollection<SectionValue> sections = _smartDeviceService.GetWriteSections(SmartDevice.BaseDevice);
            WriteConfigurationDialogViewModel vm = Mvx.IoCProvider.IoCConstruct<WriteConfigurationDialogViewModel>();
            vm.SmartDeviceSections = sections;

            if (await vm.StartWriteSmartDeviceCommand())
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.DeviceParametersWereWrittenSuccessfully)));
            }
        }

        public async void WriteDeviceAdvancedCommand()
        {
            // A true result means an error dialog was already shown for an OSM server connection,
            // so the write is abandoned.
            if (CheckForOSMConnection()) return;

            // Writable parameters and enabled slider values go in as parallel lists. A null result
            // means there is nothing to write and returns quietly.
            ICollection<SectionValue> sections = _smartDeviceService.GetWriteSectionsAdvanced(SmartDevice.BaseDevice,
                SmartDevice.AdvancedParameters.Where(p => !p.IsReadOnly).ToArray(),
                AdvancedControlsWriteValues);
            if (sections == null)
                return;
            WriteConfigurationDialogViewModel vm = Mvx.IoCProvider.IoCConstruct<WriteConfigurationDialogViewModel>();
            vm.SmartDeviceSections = sections;

            if (await vm.StartWriteSmartDeviceCommand())
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.DeviceParametersWereWrittenSuccessfully)));
            }
        }

        public async void ReadDeviceCommand()
        {
            // Reads the basic parameters by serial number. An empty result, or a first section of
            // type Error, ends the command with no message.
            ICollection<SectionValue> sections = await Mvx.IoCProvider.IoCConstruct<ReadConfigurationViewModel>().StartReadSmartDevice((uint) SmartDevice.SerialNumber, null, ReadSmartDeviceBasicParams);
            if (!sections.Any() || sections.First().Type == SectionType.Error)
                return;

            _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.DeviceParametersWereReadSuccessfully)));

            SmartDevice device = _smartDeviceService.CreateSmartDeviceFromSections(sections);

            // The observable subclass is chosen by Class. The `as` cast yields null when the
            // object is not of that concrete type. Unknown and unlisted classes use the base
            // observable.
            switch (device.Class)
            {
                case SmartDeviceClass.DoorWindow:
                    SmartDevice = new SmartDeviceDoorWindowObservable(device as SmartDeviceDoorWindow);
                    break;
                case SmartDeviceClass.Thermostat:
                    SmartDevice = new SmartDeviceThermostatObservable(device as SmartDeviceThermostat);
                    break;
                case SmartDeviceClass.Wallplug:
                    SmartDevice = new SmartDeviceWallplugObservable(device as SmartDeviceWallplug);
                    break;
                case SmartDeviceClass.Dimmer:
                    SmartDevice = new SmartDeviceDimmerObservable(device as SmartDeviceDimmer);
                    break;
                case SmartDeviceClass.Pir:
                    SmartDevice = new SmartDevicePIRObservable(device as SmartDevicePIR);
                    break;
                case SmartDeviceClass.Unknown:
                default:
                    SmartDevice = new SmartDeviceObservable(device);
                    break;
            }

            // The new observable replaces the old one, but only the name field is refreshed from
            // it.
            UpdateViewWith(SmartDevice);
        }

        public async void ReadDeviceAdvancedCommand()
        {
            if (CheckForOSMConnection()) return;

            // Asks for the advanced parameters by id only, in the order the device's list holds
            // them.
            int[] readParameters = SmartDevice.AdvancedParameters.Select(p => p.Id).ToArray();
            ICollection<SectionValue> sections = await Mvx.IoCProvider.IoCConstruct<ReadConfigurationViewModel>()
                .StartReadSmartDevice((uint)SmartDevice.SerialNumber, readParameters);

            if (!sections.Any() || sections.First().Type == SectionType.Error)
                return;

            // Convert Snap packets into SmartDeviceAdvancedParameters
            foreach (SectionValue section in sections.Where(s => s.Type == SectionType.Command))
            {
                // Each Command section becomes a parameter and is matched against the device's
                // parameters by MatchesParameterWithKnownType. Sections with no match are skipped.
                SmartDeviceAdvancedParameter readParamFromPacket = _smartDeviceService
                    .SectionValueToAdvancedParameter(section, SmartDevice.BaseDevice);

                SmartDeviceAdvancedParameter matchedParamInDevice = SmartDevice.AdvancedParameters
                    .FirstOrDefault(p => readParamFromPacket.MatchesParameterWithKnownType(p));

                if (matchedParamInDevice != null)
                {
                    // Even thought data is loaded from model, slider controls are not automatically updated
                    SliderListItemModel updateControl = AdvancedControls.FirstOrDefault(c => matchedParamInDevice.Equals(c.ExtraData));
                    if (updateControl != null)
                        updateControl.Value = readParamFromPacket.Value;
                }
            }

            // Set only after the checks above pass and every section has been processed.
            AdvancedParametersRead = true;
            await RaisePropertyChanged(() => AdvancedParametersRead);
            _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.CorrectMessage(Resource.DeviceParametersWereReadSuccessfully)));
        }

        public void Remove()
        {
            // The subscriber to this message does the removal, and the delegate lets it close this
            // view afterwards.
            _messenger.Publish(new RemoveSmartDeviceMessage(this, SmartDevice, async delegate { await CloseCommand(); }));
        }

        /// <summary>
        /// Every device gets its values saved, but only a CPX device also gets BaseDevice added to
        /// its SmartDevices. Add runs on every call, with no check for an existing entry.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            SaveParameters();

            if (device is ICpxDevice cpxDevice)
            {
                cpxDevice.SmartDevices.Add(SmartDevice.BaseDevice);
            }
        }

        /// <summary>
        /// Returns true after showing an error when the app is connected through an OSM server, so
        /// callers stop. It returns false for any other connection type.
        /// </summary>
        private bool CheckForOSMConnection()
        {
            if (_appConfigurationService.GetConnectionType() == ConnectionType.OsmServer)
            {
                ShowErrorDialog(Resource.SmartActionOsmServerConnectionNotSupported);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The dialog is titled with the smart devices label and marked as an error. It shows the
        /// connection button unless displayConnection is false.
        /// </summary>
        private void ShowErrorDialog(string message, bool displayConnection = true)
        {
            InfoDialogViewModel vm = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
            vm.Title = Resource.SmartDevices;
            vm.InfoMessage = message;
            vm.IsError = true;
            vm.DisplayConnectionButton = displayConnection;
            _navigationService.Navigate(vm);
        }
    }
}
