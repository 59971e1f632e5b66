/*
 * The live control-panel monitor, shown in its own window with three parts: status, devices and
 * the event log. StartConnectionCommand opens the information port and reads it on a background
 * task until StopConnection. The port carries event records, each a length byte followed by that
 * many bytes; every complete record is decoded by the monitor state into monitor events, which are
 * published as ReceivedMonitorEventMessage and, once named by the log service, as
 * ReceivedSingleEventMessage (kept by the monitor service and shown by the log view model). The
 * status part shows the connection state, the monitored device and the last event; the devices
 * part shows the state of every input of the open configuration as reported by state events.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Monitor;
using Application.Core.Domain.Monitor.MonitorEvents;
using Application.Core.Interfaces;
using Application.Core.Interfaces.SerialPort;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services.LogService;
using Application.Core.Services.MonitorState;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;
using MvvmCross.Plugin.Messenger;
using Color = System.Drawing.Color;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class ControlPanelViewModel : BaseDialogViewModel
    {
        /// <summary>
        /// Pause between two reads of an empty port.
        /// </summary>
        private const int ReadInterval = 100;

        private readonly IDataContext _context;
        private readonly IInformationSerialPortAdapter _informationPort;
        private readonly ISerialPortChecker _serialPortChecker;
        private readonly IMonitorState _monitorState;
        /// <summary>
        /// A log service of its own, so naming the live events never disturbs a history read that
        /// runs at the same time.
        /// </summary>
        private readonly ILogService _logService;

        /// <summary>
        /// Received bytes not yet forming a complete record.
        /// </summary>
        private readonly List<byte> _receivedData = new List<byte>();

        /// <summary>
        /// Device rows by the number the panel reports them with (element id + 1).
        /// </summary>
        private readonly Dictionary<int, MonitorDeviceColoredText> _devicesByNumber = new Dictionary<int, MonitorDeviceColoredText>();
        private readonly Dictionary<int, string> _deviceNames = new Dictionary<int, string>();

        private CancellationTokenSource _listeningToken;
        private bool _isConnectionStarted;
        private string _connectionContent;
        private string _deviceType;
        private string _serialNumber;
        private string _lastEventText;
        private DateTime? _lastEventTime;
        private int _eventsCount;
        private ObservableCollection<MonitorDeviceColoredText> _devices;

        public ControlPanelLogBaseViewModel LogViewModel { get; }

        public MonitorDeviceColoredText ConnectionStatus { get; } = new MonitorDeviceColoredText();

        public bool IsConnectionStarted
        {
            get => _isConnectionStarted;
            set
            {
                SetProperty(ref _isConnectionStarted, value);
                ConnectionContent = value ? Resource.HistoryStop : Resource.HistoryStart;
            }
        }

        public string ConnectionContent
        {
            get => _connectionContent;
            set => SetProperty(ref _connectionContent, value);
        }

        public string DeviceType
        {
            get => _deviceType;
            set => SetProperty(ref _deviceType, value);
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value);
        }

        public string LastEventText
        {
            get => _lastEventText;
            set => SetProperty(ref _lastEventText, value);
        }

        public DateTime? LastEventTime
        {
            get => _lastEventTime;
            set => SetProperty(ref _lastEventTime, value);
        }

        public int EventsCount
        {
            get => _eventsCount;
            set => SetProperty(ref _eventsCount, value);
        }

        public ObservableCollection<MonitorDeviceColoredText> Devices
        {
            get => _devices;
            set => SetProperty(ref _devices, value);
        }

        public override string Title => Resource.ControlPanel;

        public string WindowTitle => Resource.ControlPanel + " - " + Constants.AppName;

        public ControlPanelViewModel(IDataContext context, IInformationSerialPortAdapter informationPort,
                                     ISerialPortChecker serialPortChecker, IMonitorState monitorState)
        {
            _context = context;
            _informationPort = informationPort;
            _serialPortChecker = serialPortChecker;
            _monitorState = monitorState;
            _logService = Mvx.IoCProvider.IoCConstruct<LogService>();

            LogViewModel = Mvx.IoCProvider.Resolve<IControlPanelLogViewModel>() as ControlPanelLogBaseViewModel;

            Devices = new ObservableCollection<MonitorDeviceColoredText>();
            IsConnectionStarted = false;
            SetConnectionStatus(Resource.PleaseStartCommunication, MonitorTextColor.Gray);

            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ReceivedMonitorEventMessage>(ReceivedMonitorEvent, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ReceivedDeviceBasicInfoMessage>(ReceivedDeviceBasicInfo, MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<CloseApplicationMessage>(message => StopConnection(), MvxReference.Strong));
        }

        /// <summary>
        /// The monitor has one window; while it is open the menu item does not open another.
        /// </summary>
        public override Task<bool> BeforeNavigate()
        {
            return Task.FromResult(!WindowHelper.ControlPanelOpened);
        }

        public override Task Initialize()
        {
            WindowHelper.ControlPanelOpened = true;
            return base.Initialize();
        }

        public override async Task CloseCommand()
        {
            StopConnection();
            WindowHelper.ControlPanelOpened = false;
            await base.CloseCommand();
        }

        /// <summary>
        /// The same command starts and stops listening.
        /// </summary>
        public async void StartConnectionCommand()
        {
            if (IsConnectionStarted)
            {
                StopConnection();
                return;
            }

            // Listening is refused while the information port is held elsewhere, e.g. by a
            // configuration read through the same port.
            if (_serialPortChecker.IsMonitoringPortInUse)
            {
                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.DeviceIsOccupied,
                    Resource.ControlPanel, displayConnection: false);
                return;
            }

            try
            {
                _informationPort.OpenPort();
                _informationPort.Clear();
            }
            catch (Exception ex)
            {
                _logger.Error($"Cannot open the information port ({ex})");
                SetConnectionStatus(Resource.PortConnectionFailed, MonitorTextColor.Red);
                return;
            }

            PrepareMonitoredDevice();

            _receivedData.Clear();
            _listeningToken = new CancellationTokenSource();
            IsConnectionStarted = true;
            SetConnectionStatus(Resource.Connection, MonitorTextColor.Green);

            var token = _listeningToken.Token;
            _ = Task.Run(() => Listen(token), token);
        }

        public void ClearCommand()
        {
            LastEventText = string.Empty;
            LastEventTime = null;
            EventsCount = 0;
            foreach (var number in _devicesByNumber.Keys.ToArray())
            {
                SetDeviceState(number, MonitorDeviceState.NoInformation);
            }
            LogViewModel?.ClearCommand();
        }

        /// <summary>
        /// Ends the reading task and closes the port; does nothing when not listening.
        /// </summary>
        public void StopConnection()
        {
            if (!IsConnectionStarted)
            {
                return;
            }

            _listeningToken?.Cancel();
            try
            {
                _informationPort.Close();
            }
            catch (Exception ex)
            {
                _logger.Error($"Cannot close the information port ({ex})");
            }

            // A fragment still held by the log service is emitted before the stream ends.
            PublishLogEvents(_logService.GetEventName(null));

            IsConnectionStarted = false;
            SetConnectionStatus(Resource.PleaseStartCommunication, MonitorTextColor.Gray);
        }

        #region Listening

        /// <summary>
        /// The monitored device is the one of the open configuration: its events list names the
        /// events and its inputs make up the device rows.
        /// </summary>
        private void PrepareMonitoredDevice()
        {
            var device = _context.CurrentContext;
            if (device == null)
            {
                return;
            }

            _monitorState.UpdateDeviceInfo(device);
            _logService.LoadEventsListForDevice(device.Type);
            _logService.Reset();

            _messenger.Publish(new ReceivedDeviceBasicInfoMessage(this, device.Type, device.SerialNumber?.ToString()));
            BuildDevices();
        }

        private async Task Listen(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                try
                {
                    var data = _informationPort.Read();
                    if (data == null || data.Length == 0)
                    {
                        await Task.Delay(ReadInterval, token);
                        continue;
                    }

                    _receivedData.AddRange(data);
                    foreach (var record in TakeCompleteRecords())
                    {
                        foreach (var monitorEvent in _monitorState.GetMonitorEventsFromData(record))
                        {
                            _messenger.Publish(new ReceivedMonitorEventMessage(this, monitorEvent));
                            PublishLogEvents(_logService.GetEventName(monitorEvent));
                        }
                    }
                }
                catch (TaskCanceledException)
                {
                    return;
                }
                catch (Exception ex)
                {
                    if (token.IsCancellationRequested)
                    {
                        return;
                    }

                    _logger.Error($"Monitor connection lost ({ex})");
                    WindowHelper.ExecuteOnGuiThread(() =>
                    {
                        StopConnection();
                        SetConnectionStatus(Resource.ConnectionLost, MonitorTextColor.Red);
                    });
                    return;
                }
            }
        }

        /// <summary>
        /// Cuts every complete record (length byte plus that many bytes) from the front of the
        /// received bytes. A length too short for an event header cannot start a record, so that
        /// byte is dropped to find the next record start.
        /// </summary>
        private IEnumerable<byte[]> TakeCompleteRecords()
        {
            var records = new List<byte[]>();
            while (_receivedData.Count > 0)
            {
                int length = _receivedData[0];
                if (length < MonitorEventBase.FrameHeaderLength)
                {
                    _receivedData.RemoveAt(0);
                    continue;
                }

                if (_receivedData.Count < length + 1)
                {
                    break;
                }

                records.Add(_receivedData.GetRange(0, length + 1).ToArray());
                _receivedData.RemoveRange(0, length + 1);
            }

            return records;
        }

        private void PublishLogEvents(IEnumerable<LogEvent> logEvents)
        {
            if (logEvents == null)
            {
                return;
            }

            foreach (var logEvent in logEvents.Where(e => e != null))
            {
                _messenger.Publish(new ReceivedSingleEventMessage(this, logEvent));
            }
        }

        #endregion

        #region Status and devices

        private void ReceivedDeviceBasicInfo(ReceivedDeviceBasicInfoMessage message)
        {
            DeviceType = message.Type.EnumDescriptionToString();
            SerialNumber = message.SerialNumber;
        }

        /// <summary>
        /// Every event updates the last-event status; a state event of a known element also sets
        /// that element's row, its type being the reported state.
        /// </summary>
        private void ReceivedMonitorEvent(ReceivedMonitorEventMessage message)
        {
            var monitorEvent = message.MonitorEvent;
            if (monitorEvent == null)
            {
                return;
            }

            EventsCount++;
            LastEventTime = monitorEvent.DateTime;
            LastEventText = monitorEvent.Class.EnumDescriptionToString();

            var isStateEvent = monitorEvent.Class == MonitorEventClass.State || monitorEvent.Class == MonitorEventClass.StateEx ||
                               monitorEvent.Class == MonitorEventClass.Status || monitorEvent.Class == MonitorEventClass.StatusEx;
            if (isStateEvent && _devicesByNumber.ContainsKey(monitorEvent.Number))
            {
                var state = Enum.IsDefined(typeof(MonitorDeviceState), (int)monitorEvent.Type)
                    ? (MonitorDeviceState)monitorEvent.Type
                    : MonitorDeviceState.NoInformation;
                SetDeviceState(monitorEvent.Number, state);
            }
        }

        /// <summary>
        /// One row per wired and wireless input of the open configuration, in number order, each
        /// without information until its first state event.
        /// </summary>
        private void BuildDevices()
        {
            _devicesByNumber.Clear();
            _deviceNames.Clear();

            var observableDevice = _context.ObservableDevice;
            if (observableDevice != null)
            {
                var inputs = observableDevice.WiredInputs.Cast<Application.Core.Domain.Inputs.IInput>()
                    .Concat(observableDevice.WirelessInputs)
                    .OrderBy(i => i.Id);
                foreach (var input in inputs)
                {
                    var number = input.Id + 1;
                    if (_devicesByNumber.ContainsKey(number))
                    {
                        continue;
                    }

                    _deviceNames[number] = MonitoringHelper.ElementName(number, input.Name);
                    _devicesByNumber[number] = new MonitorDeviceColoredText();
                    SetDeviceState(number, MonitorDeviceState.NoInformation);
                }
            }

            Devices = new ObservableCollection<MonitorDeviceColoredText>(_devicesByNumber.Values);
        }

        private void SetDeviceState(int number, MonitorDeviceState state)
        {
            var row = _devicesByNumber[number];
            row.Text = $"{_deviceNames[number]}: {state.EnumDescriptionToString()}";
            row.Foreground = GetColor(GetStateColor(state));
        }

        private static MonitorTextColor GetStateColor(MonitorDeviceState state)
        {
            switch (state)
            {
                case MonitorDeviceState.NoViolation:
                    return MonitorTextColor.Green;
                case MonitorDeviceState.Violation:
                    return MonitorTextColor.Red;
                case MonitorDeviceState.Lock:
                    return MonitorTextColor.Orange;
                case MonitorDeviceState.Tamper:
                    return MonitorTextColor.OrangeRed;
                case MonitorDeviceState.On:
                    return MonitorTextColor.Blue;
                default:
                    return MonitorTextColor.Gray;
            }
        }

        private void SetConnectionStatus(string text, MonitorTextColor color)
        {
            ConnectionStatus.Text = text;
            ConnectionStatus.Foreground = GetColor(color);
        }

        /// <summary>
        /// The colour names are the known colour names; Unknown has no colour.
        /// </summary>
        private static Color GetColor(MonitorTextColor color)
        {
            return color == MonitorTextColor.Unknown ? Color.Empty : Color.FromName(color.ToString());
        }

        #endregion
    }
}
