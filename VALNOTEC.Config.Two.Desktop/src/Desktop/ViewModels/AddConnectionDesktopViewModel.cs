using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Domain.Connection;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.ViewModels.AddConnectionViewModels;
using VALNOTEC.Config.Two.Desktop.Models;
using VALNOTEC.Config.Two.Desktop.Services;
using Application.Core.Models;

namespace VALNOTEC.Config.Two.Desktop.ViewModels
{
    /// <summary>
    /// Creates or edits a GdProg, SpProg or MiniProg connection. System ports are discovered in the
    /// background.
    /// </summary>
    public class AddConnectionDesktopViewModel : AddConnectionBaseViewModel
    {
        private bool _isGdProg;
        private bool _isSpProg;
        private bool _isDetectionOfSystemPorts;
        private CancellationTokenSource _refreshPortsTokenSource;
        private Task _refreshPortsTask;
        private readonly IApplicationService _applicationService;
        private readonly ISystemPortsService _systemPortsService;

        public bool IsGdProg
        {
            get { return _isGdProg; }
            set
            {
                // Choosing a type first clears all type flags, so only one stays set.
                // ResetAllButtons sets this to false through the else branch, which avoids
                // recursion.
                if (value)
                {
                    ResetAllButtons();
                    SetProperty(ref _isGdProg, true);
                    OnGdProgSelected();
                }
                else
                {
                    SetProperty(ref _isGdProg, false);
                }
            }
        }

        public bool IsSpProg
        {
            get { return _isSpProg; }
            set
            {
                if (value)
                {
                    ResetAllButtons();
                    SetProperty(ref _isSpProg, true);
                    OnSpProgSelected();
                }
                else
                {
                    SetProperty(ref _isSpProg, false);
                }
            }
        }

        public bool IsDetectionOfSystemPorts
        {
            get { return _isDetectionOfSystemPorts; }
            set
            {
                SetProperty(ref _isDetectionOfSystemPorts, value);
                // The port lists are disabled while detection runs. The background refresh clears
                // the flag again when it finishes.
                Ports.IsEnabled = !value;
                InformationPorts.IsEnabled = !value;
            }
        }

        public override string Title { get; set; }

        public AddConnectionDesktopViewModel(IApplicationService applicationService,
            ISystemPortsService systemPortsService)
        {
            _applicationService = applicationService;
            _systemPortsService = systemPortsService;

            // Port discovery starts at construction on a worker thread, before Prepare or
            // Initialize.
            Task.Run(() => RefreshCommand());
        }

        public override void Prepare(object obj)
        {
            // Flags are cleared before the base prepares. obj is either a ConnectionType for a new
            // connection or an existing IConnection to edit. ConnectionType values other than
            // SPProg and GDProg leave no type selected.
            ResetAllButtons();
            base.Prepare(obj);
            if(obj is ConnectionType)
            {
                var ct = (ConnectionType)obj;
                switch(ct)
                {
                    case ConnectionType.SpProg:
                    {
                        IsSpProg = true;
                    }
                        break;
                    case ConnectionType.GdProg:
                    {
                        IsGdProg = true;
                    }
                        break;
                    default:
                        break;
                }
                return;
            }
            var conn = obj as Application.Core.Models.IConnection;
            
            if (conn != null)
            {
                // Checks run in order MiniProg, GdProg, SpProg, and the first match wins.
                var mp = conn as MiniProgConnection;
                if (mp != null)
                {
                    IsMiniProg = true;
                    Name.Value = mp.Name;
                    SetPort(Ports, mp.Port);
                    return;
                }
                var gp = conn as GdProgConnection;
                if (gp != null)
                {
                    IsGdProg = true;
                    Name.Value = gp.Name;
                    SetPort(Ports, gp.Port);
                    return;
                }
                var sp = conn as SpProgConnection;
                if (sp != null)
                {
                    IsSpProg = true;
                    Name.Value = sp.Name;
                    SetPort(Ports, sp.Port);
                    // An SpProg connection has a second, information port.
                    SetPort(InformationPorts, sp.InformationPort);
                    return;
                }
            }
        }

        /// <summary>
        /// Matches by Name only; port must not be null. If the stored port is not among the
        /// discovered ones, the list is replaced by one entry built from the stored port, so the
        /// saved choice is still shown.
        /// </summary>
        private void SetPort(ComboBoxListItemModel comboBox, Port port)
        {
            var result = comboBox.ComboBoxItems.FirstOrDefault(e =>
            {
                var sp = e as SystemPort;
                return sp != null && sp.Name == port.Name;
            });
            if (result == null)
            {
                var sp = new SystemPort
                {
                    Address = port.Address,
                    Name = port.Name,
                    PortType = port.Type,
                    Text = port.Text,
                };
                comboBox.ComboBoxItems.Clear();
                comboBox.ComboBoxItems.Add(sp);
                comboBox.SelectedItem = sp;
                return;
            }
            comboBox.SelectedItem = result;
        }

        public override Task Initialize()
        {
            var task = base.Initialize();
            _messenger.Subscribe<CloseApplicationMessage>(Close);
            return task;
        }

        protected override void ResetAllButtons()
        {
            base.ResetAllButtons();
            IsGdProg = false;
            IsSpProg = false;
        }

        public void RefreshCommand()
        {
            _applicationService.DoEvents();

            // Each refresh cancels the previous one and creates a new token source. Close cancels
            // only the one created last.
            if (_refreshPortsTokenSource != null)
            {
                _refreshPortsTokenSource.Cancel();
            }
            var tokenSource = new CancellationTokenSource();
            _refreshPortsTokenSource = tokenSource;
            IsDetectionOfSystemPorts = true;
            _refreshPortsTask = Task.Run(() =>
                { 

                    _systemPortsService.RefreshAvaliablePorts(tokenSource.Token);
                    // After cancellation the lists are not refilled and IsDetectionOfSystemPorts
                    // stays true.
                    if (tokenSource.IsCancellationRequested)
                    {
                        return;
                    }
                    SetPortComboBoxCollection(Ports);
                    SetPortComboBoxCollection(InformationPorts);
                    IsDetectionOfSystemPorts = false;
                }, tokenSource.Token);
        }

        public void Pair(SystemPort systemPort)
        {
            // The port list is refreshed only after a successful pairing, so the newly paired
            // device appears.
            if (_systemPortsService.PairDevice(systemPort))
            {
                RefreshCommand();
            }
        }

        /// <summary>
        /// A missing port selection returns silently and the view stays open. SpProg needs both the
        /// information port and the port. With no type selected, the base handles the command.
        /// </summary>
        public override async void AddConnectionCommand()
        {
            ConnectionBase connection;


            if (IsGdProg)
            {
                var port = Ports.SelectedItem as SystemPort;
                if (port == null)
                {
                    return;
                }

                connection = new GdProgConnection
                {
                    Port = new Port { Name = port.Name, Address = port.Address, Text = port.Text, Type = port.PortType },
                    Name = Name.Value
                };
            }
            else if (IsSpProg)
            {
                var infPort = InformationPorts.SelectedItem as SystemPort;
                if (infPort == null)
                {
                    return;
                }

                var port = Ports.SelectedItem as SystemPort;
                if (port == null)
                {
                    return;
                }

                connection = new SpProgConnection
                {
                    InformationPort = new Port { Name = infPort.Name, Address = infPort.Address, Text = infPort.Text, Type = infPort.PortType },
                    Port = new Port { Name = port.Name, Address = port.Address, Text = port.Text, Type = port.PortType },
                    Name = Name.Value,
                };
            }
            else if (IsMiniProg)
            {
                var port = Ports.SelectedItem as SystemPort;
                if (port == null)
                {
                    return;
                }
                connection = new MiniProgConnection
                {
                    Port = new Port { Name = port.Name, Address = port.Address, Text = port.Text, Type = port.PortType },
                    Name = Name.Value
                };
                
            }
            else
            {
                base.AddConnectionCommand();
                return;   
            }
            await CloseCommand(connection);
        }

        public void SpProgSelectedCommand()
        {
            IsSpProg = true;
        }

        public void GdProgSelectedCommand()
        {
            IsGdProg = true;
        }

        protected override void SetPortComboBoxCollection(ComboBoxListItemModel comboBox)
        {
            // USB ports are always listed. Paired and discoverable Bluetooth devices are added
            // only for MiniProg and SpProg, so GdProg offers USB only.
            base.SetPortComboBoxCollection(comboBox);
            // The selection is captured before the items are replaced, and restored afterwards by
            // Equals.
            var selectedItem = comboBox.SelectedItem as SystemPort;

            var list = new List<SystemPort>(_systemPortsService.GetUsbPorts());
            if (IsMiniProg || IsSpProg)
            {
                foreach (var device in _systemPortsService.GetPairedBluetoothDevices())
                {
                    list.Add(device);
                }

                foreach (var device in _systemPortsService.GetAvailableBluetoothDevices())
                {
                    list.Add(device);
                }
            }


            comboBox.ComboBoxItems = list.Cast<object>().ToList();
            if (selectedItem == null) { return; }
            // If several items are equal to the old selection, the last one is selected.
            foreach (SystemPort item in comboBox.ComboBoxItems)
            {
                if (item.Equals(selectedItem))
                {
                    comboBox.SelectedItem = item;
                }
            }
        }

        private void Close(CloseApplicationMessage message)
        {
            // Nothing to cancel if no refresh was started or it was already cancelled.
            if (_refreshPortsTask == null || _refreshPortsTask.IsCanceled)
            {
                return;
            }
            _refreshPortsTokenSource.Cancel();
        }

        private void OnSpProgSelected()
        {
            SetupControls(ConnectionType.SpProg);
        }

        private void OnGdProgSelected()
        {
            SetupControls(ConnectionType.GdProg);
        }
    }
}
