/*
 * Reads a device's stored event history on a background task and keeps a filtered, date-grouped
 * view of it for display. StartConnectionCommand starts StartReadHistory, which runs
 * TryReadHistory; that calls ReadHistory, which hands the connection service a
 * ReadHistoryInputModel full of callbacks. Those callbacks ask for access codes through dialogs on
 * the main thread, report progress, and pass each sector to OnHistorySectorReceived, which decodes
 * it into LogEvents and FilteredLogEvents. After a wrong code TryReadHistory calls itself again,
 * with flags set that make the next code request prompt the user. The filter properties rebuild
 * FilteredLogEvents through FilterFunction. The raw sector bytes are kept so that
 * GetLogBytesForEncryption can write an export that GetDataFromLogFile parses back.
 */
using Application.Core.Domain.Monitor;
using Application.Core.Exceptions;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Services;
using Application.Core.Services.HistoryService;
using System.Collections.ObjectModel;
using Application.Core.Services.LogService;
using System.Threading;
using System.Threading.Tasks;
using Application.Core.Interfaces;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.Domain.History;
using Application.Core.Domain.Monitor.MonitorEvents;
using Application.Core.Models;
using Application.Core.Resources;
using Application.Core.Utils;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Interfaces.SerialPort;
using System;
using System.Text;
using MvvmCross;
using MvvmCross.Base;
using System.Collections.Generic;
using RestSharp;
using MvvmCross.Plugin.Messenger;
using System.Linq;
using Application.Core.Services.OsmCommandClient;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Holds the state of one history screen: the decoded events, the filter settings, progress
    /// counters, device identity and the flags that drive the code dialogs between retries.
    /// </summary>
    public abstract class EventsHistoryViewModelBase : BaseDialogViewModel, IEventsHistoryViewModel
    {
        /// <summary>
        /// Every decoded event, unfiltered. Each batch decoded from a newly accepted sector is put
        /// in front of the earlier batches, so events from sectors read later come first.
        /// </summary>
        private List<LogEvent> _logEvents;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly ILogService _logService;
        private readonly ISerialPortChecker _serialPortChecker;
        private readonly IHistoryService _historyService;
        private readonly IDeviceService _deviceService;

        /// <summary>
        /// Sequential number of the last accepted sector; -1 means none has been accepted yet, so
        /// the next sector is taken whatever its number.
        /// </summary>
        private int _lastSectorNumber;
        private ObservableCollection<LogEvent> _filteredLogEvents;
        private ObservableCollection<MonitorFilteringEventType> _filteringEventTypes;
        private bool _isExtraFiltering;
        private bool _isExtraFilteringVisible;
        private string _connectionContent;
        private string _pauseResumeContent;
        private bool _isReadingHistory;
        private int _sectorCount;
        private int _sectorCurrent;
        private int _progressPercent;
        private string _filterText;
        private DateTime? _filterDateStart;
        private DateTime? _filterDateEnd;
        private bool _isFilterDate;
        private bool _isFilterTypes;
        private bool? _isAnyFilterTypesSelected;
        private DateTime? _filterTimeStart;
        private DateTime? _filterTimeEnd;
        private bool _canSaveToFile;
        private string _windowTitle;
        private bool _isDeviceBasicInfo;
        private string _serialNumber;
        private string _hardwareVersion;
        private string _firmwareVersion;
        private DeviceType _type;
        protected readonly IMonitorService MonitorService;

        /// <summary>
        /// Stored from the device info so the export header can record which history format its
        /// bytes use.
        /// </summary>
        private int _fifoVersion;

        /// <summary>
        /// Raw sector bytes in the order the sectors were accepted. It stays null until the first
        /// read starts, which is how GetLogBytesForEncryption knows there is nothing to export.
        /// </summary>
        private List<byte> _fifoMap;

        protected IDevice _currentHistoryDevice;

        /// <summary>
        /// Built anew by every ReadHistory attempt; PauseResumeCommand toggles IsPaused on this
        /// shared instance while the read is running.
        /// </summary>
        private ReadHistoryInputModel historyInputModel;

        /// <summary>
        /// Cancelled when the user stops reading or dismisses a code dialog. Retries pass this same
        /// instance on, unlike TokenSource, which is replaced on every attempt.
        /// </summary>
        private CancellationTokenSource historyToken;
        /// <summary>
        /// While true, UpdateFilteredCollection does not recompute the tri-state type selection or
        /// IsExtraFiltering, so a value the caller has just set is not overwritten.
        /// </summary>
        private bool skipFilterUpdate;

        /// <summary>
        /// Set by TryReadHistory after a rejected code so GetSnapCode skips the stored code and
        /// asks the user; GetSnapCode clears it once it has been used.
        /// </summary>
        private bool _codeError;
        /// <summary>
        /// Makes the next PIN dialog use its temporarily-blocked variant; GetSnapCode clears it
        /// together with _codeError.
        /// </summary>
        private bool _deviceTemporarilyBlocked;
        /// <summary>
        /// Kept apart from _isFirstTry because the OSM password dialog tracks its own first
        /// attempt.
        /// </summary>
        private bool _isFirstTryOsmPassword;
        private bool _isFirstTry;
        /// <summary>
        /// Increases by one at every group boundary and is never reset, so group ids stay unique
        /// across full rebuilds and incremental inserts.
        /// </summary>
        private long _groupId = 0;

        /// <summary>
        /// Keeps the weak theme subscription alive for as long as this view model lives.
        /// </summary>
        private MvxSubscriptionToken _themeChangedToken;

        public List<LogEvent> LogEvents
        {
            get => _logEvents;
            set => SetProperty(ref _logEvents, value, nameof(LogEvents));
        }

        public ObservableCollection<LogEvent> FilteredLogEvents
        {
            get => _filteredLogEvents;
            set => SetProperty(ref _filteredLogEvents, value, nameof(FilteredLogEvents));
        }

        public ObservableCollection<MonitorFilteringEventType> FilteringEventTypes
        {
            get => _filteringEventTypes;
            set => SetProperty(ref _filteringEventTypes, value, nameof(FilteringEventTypes));
        }

        public bool IsExtraFiltering
        {
            get => _isExtraFiltering;
            set => SetProperty(ref _isExtraFiltering, value, nameof(IsExtraFiltering));
        }

        public bool IsExtraFilteringVisible
        {
            get => _isExtraFilteringVisible;
            set
            {
                // The date and type flags do not change here; the notifications are raised again
                // so bindings re-read them when the panel is shown or hidden.
                SetProperty(ref _isExtraFilteringVisible, value, nameof(IsExtraFilteringVisible));
                RaisePropertyChanged(() => IsFilterDate);
                RaisePropertyChanged(() => IsFilterTypes);
            }
        }

        public string ConnectionContent
        {
            get => _connectionContent;
            set => SetProperty(ref _connectionContent, value, nameof(ConnectionContent));
        }

        public string PauseResumeContent
        {
            get => _pauseResumeContent;
            set => SetProperty(ref _pauseResumeContent, value, nameof(PauseResumeContent));
        }

        public bool IsReadingHistory
        {
            get => _isReadingHistory;
            private set
            {
                SetProperty(ref _isReadingHistory, value, nameof(IsReadingHistory));
                // The connect button's label always shows the opposite action: Stop while reading,
                // Start when idle.
                ConnectionContent = value ? Resource.HistoryStop : Resource.HistoryStart;
            }
        }

        public int SectorCount
        {
            get => _sectorCount;
            set => SetProperty(ref _sectorCount, value, nameof(SectorCount));
        }

        public int SectorCurrent
        {
            get => _sectorCurrent;
            set => SetProperty(ref _sectorCurrent, value, nameof(SectorCurrent));
        }

        public int ProgressPercent
        {
            get => _progressPercent;
            set => SetProperty(ref _progressPercent, value, nameof(ProgressPercent));
        }

        public string FilterText
        {
            get => _filterText;
            set
            {
                // Returning early on an equal value avoids a full refilter when the binding writes
                // back the same text.
                if (_filterText == value)
                {
                    return;
                }

                SetProperty(ref _filterText, value, nameof(FilterText));
                UpdateFilteredCollection();
            }
        }

        public DateTime? FilterDateStart
        {
            get => _filterDateStart;
            set
            {
                SetProperty(ref _filterDateStart, value, nameof(FilterDateStart));
                // A date or time change only refilters when date filtering is on, but the texts
                // and InvalidText are always refreshed so the panel stays current.
                if (IsFilterDate)
                {
                    UpdateFilteredCollection();
                }

                RaisePropertyChanged(() => FilterDateStartText);
                RaisePropertyChanged(() => InvalidText);
            }
        }

        /// <summary>
        /// Null while no start date is set, so the binding shows nothing.
        /// </summary>
        public string FilterDateStartText => FilterDateStart?.ToString("dd.MM.yyyy");

        public DateTime? FilterDateEnd
        {
            get => _filterDateEnd;
            set
            {
                SetProperty(ref _filterDateEnd, value, nameof(FilterDateEnd));
                if (IsFilterDate)
                {
                    UpdateFilteredCollection();
                }

                RaisePropertyChanged(() => FilterDateEndText);
                RaisePropertyChanged(() => InvalidText);
            }
        }

        public string FilterDateEndText => FilterDateEnd?.ToString("dd.MM.yyyy");

        public bool IsFilterDate
        {
            get => _isFilterDate;
            set
            {
                SetProperty(ref _isFilterDate, value, nameof(IsFilterDate));
                UpdateFilteredCollection();
            }
        }

        public bool IsFilterTypes
        {
            get => _isFilterTypes;
            set
            {
                SetProperty(ref _isFilterTypes, value, nameof(IsFilterTypes));
                UpdateFilteredCollection();
            }
        }

        public bool? IsAnyFilterTypesSelected
        {
            get => _isAnyFilterTypesSelected;
            set
            {
                SetProperty(ref _isAnyFilterTypesSelected, value, nameof(IsAnyFilterTypesSelected));
                // The flag keeps the refilter from recomputing _isAnyFilterTypesSelected from the
                // individual selections, which would replace the value just set.
                skipFilterUpdate = true;
                UpdateFilteredCollection();
                skipFilterUpdate = false;
            }
        }

        public DateTime? FilterTimeStart
        {
            get => _filterTimeStart;
            set
            {
                SetProperty(ref _filterTimeStart, value, nameof(FilterTimeStart));
                if (IsFilterDate)
                {
                    UpdateFilteredCollection();
                }

                RaisePropertyChanged(() => FilterTimeStartText);
                RaisePropertyChanged(() => InvalidText);
            }
        }

        public string FilterTimeStartText => FilterTimeStart?.ToString("HH:mm");

        public DateTime? FilterTimeEnd
        {
            get => _filterTimeEnd;
            set
            {
                SetProperty(ref _filterTimeEnd, value, nameof(FilterTimeEnd));
                if (IsFilterDate)
                {
                    UpdateFilteredCollection();
                }

                RaisePropertyChanged(() => FilterTimeEndText);
                RaisePropertyChanged(() => InvalidText);
            }
        }

        public string FilterTimeEndText => FilterTimeEnd?.ToString("HH:mm");

        public bool CanSaveToFile
        {
            get => _canSaveToFile;
            set => SetProperty(ref _canSaveToFile, value, nameof(CanSaveToFile));
        }

        public string WindowTitle
        {
            get => _windowTitle;
            set => SetProperty(ref _windowTitle, value, nameof(WindowTitle));
        }

        public bool IsDeviceBasicInfo
        {
            get => _isDeviceBasicInfo;
            set => SetProperty(ref _isDeviceBasicInfo, value, nameof(IsDeviceBasicInfo));
        }

        public string SerialNumber
        {
            get => _serialNumber;
            set => SetProperty(ref _serialNumber, value, nameof(SerialNumber));
        }

        public string HardwareVersion
        {
            get => _hardwareVersion;
            set => SetProperty(ref _hardwareVersion, value, nameof(HardwareVersion));
        }

        public string FirmwareVersion
        {
            get => _firmwareVersion;
            set => SetProperty(ref _firmwareVersion, value, nameof(FirmwareVersion));
        }

        public DeviceType Type
        {
            get => _type;
            set => SetProperty(ref _type, value, nameof(Type));
        }

        /// <summary>
        /// Empty when any part is missing or the range is in order; otherwise it holds the
        /// invalid-date message (see GetInvalidText).
        /// </summary>
        public string InvalidText => GetInvalidText(FilterDateStart, FilterTimeStart, FilterDateEnd, FilterTimeEnd);

        public override string Title => Resource.EventsHistory;

        public event Action Closing;

        public event Action CollectionChanged;

        /// <summary>
        /// Gives {Type}_{SerialNumber}_ followed by a yyyy_MM_dd_HH_mm_ss timestamp once device
        /// info is known, and only the timestamp before then.
        /// </summary>
        protected string DefaultSaveFileName => string.Format("{0}{1:yyyy_MM_dd_HH_mm_ss}", IsDeviceBasicInfo ? $"{Type}_{SerialNumber}_" : string.Empty, DateTime.Now);

        /// <summary>
        /// The RTF header that GetLogBytesForEncryption puts after the ';' separator;
        /// GetDataFromLogFile ignores everything from that separator onwards.
        /// </summary>
        private readonly string
            RtfBase = "{\\rtf1\\ansi\\ansicpg1250\\deff0\\deflang1045{\\fonttbl{\\f0\\fnil\\fcharset238 Microsoft Sans Serif;}}";

        protected EventsHistoryViewModelBase(IAppConfigurationService appConfigurationService, ILogService logService, ISerialPortChecker serialPortChecker, IHistoryService historyService, IMonitorService monitorService, IDeviceService deviceService)
        {
            MonitorService = monitorService;
            _appConfigurationService = appConfigurationService;
            _logService = logService;
            _serialPortChecker = serialPortChecker;
            _historyService = historyService;
            _deviceService = deviceService;

            // A weak reference lets a closed view model be collected; the stored token keeps the
            // subscription alive until then.
            _themeChangedToken = _messenger.Subscribe<ThemeChangedMessage>(RefreshTheme, MvxReference.Weak);

            // The type list and the event lists must exist before the filter properties below are
            // set, because setting IsFilterTypes runs UpdateFilteredCollection, which reads all of
            // them.
            InitializeFilteringEventTypes();

            LogEvents = new List<LogEvent>();
            FilteredLogEvents = new ObservableCollection<LogEvent>();

            SectorCurrent = 0;
            IsReadingHistory = false;
            // The default date window runs from a day before now to a day after now. Both times
            // are also now, so with date filtering on the range is exactly 48 hours around the
            // moment the screen opened. IsFilterDate is still false here, so these setters do not
            // refilter.
            FilterDateStart = DateTime.Now - new TimeSpan(24, 0, 0);
            FilterDateEnd = DateTime.Now + new TimeSpan(24, 0, 0);
            FilterTimeStart = DateTime.Now;
            FilterTimeEnd = DateTime.Now;
            IsFilterTypes = false;
            WindowTitle = Resource.EventsHistory + " - " + Constants.AppName;
            // -1 means no sector has been accepted yet, so the next sector read is accepted
            // whatever its number.
            _lastSectorNumber = -1;
        }

        private void RefreshTheme(ThemeChangedMessage obj)
        {
            // Rebuilds the type list from the monitor service when the theme changes.
            InitializeFilteringEventTypes();
        }

        private void InitializeFilteringEventTypes()
        {
            // The monitor service receives a callback that runs UpdateFilteredCollection, so it
            // can trigger a refilter.
            FilteringEventTypes =
                new ObservableCollection<MonitorFilteringEventType>(MonitorService.GetMonitorFilteringEventTypes(() => UpdateFilteredCollection()));
        }

        public override async Task CloseCommand()
        {
            // Runs on the main thread. The Bluetooth link is ended first, then both tokens are
            // cancelled so a running read and any open code dialog stop, and Closing fires only
            // after navigation has closed this view.
            await Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>().ExecuteOnMainThreadAsync(async () =>
            {
                CloseConnection();
                historyToken?.Cancel();
                TokenSource?.Cancel();
                await _navigationService.Close(this);
                Closing?.Invoke();
            });
        }

        public void PauseResumeCommand()
        {
            if (IsReadingHistory)
            {
                // The label is chosen from the state before the toggle, so it names the next
                // action: a paused read becomes running and the label reads Pause, and the
                // reverse.
                PauseResumeContent = historyInputModel.IsPaused ? Resource.HistoryPause : Resource.HistoryResume;
                historyInputModel.IsPaused = !historyInputModel.IsPaused;
            }
        }

        public void ClearCommand()
        {
            ProgressPercent = 0;
            SectorCurrent = 0;
            SectorCount = 0;
            IsDeviceBasicInfo = false;

            // The full refilter afterwards replaces FilteredLogEvents with an empty collection and
            // resets the type tri-state to match the current selections.
            LogEvents.Clear();
            UpdateFilteredCollection();
        }

        public void AllTypesFilteringCommand()
        {
            // A partial selection (null) is first set to false through the property, then the
            // method runs again, so pressing the all-types control in that state deselects every
            // type.
            if (IsAnyFilterTypesSelected == null)
            {
                IsAnyFilterTypesSelected = false;
                AllTypesFilteringCommand();
                return;
            }

            var filterAll = IsAnyFilterTypesSelected.Value;
            // The items are the same objects, only in a new collection. Assigning a new instance
            // makes the binding re-read the selection flags changed in the loop.
            var ft = new ObservableCollection<MonitorFilteringEventType>(FilteringEventTypes.ToArray());
            for (var i = 0; i < ft.Count; i++)
            {
                ft[i].IsSelected = filterAll;
            }

            FilteringEventTypes = ft;
            RaisePropertyChanged(() => FilteringEventTypes);
            UpdateFilteredCollection();
        }

        public void ExtraFilteringCommand()
        {
            IsExtraFilteringVisible = !IsExtraFilteringVisible;

            // && binds tighter than ||, so this reads (some type selected and type filtering on)
            // or date filtering on.
            var isAnyFilterTypesSelected = FilteringEventTypes.Any(ft => ft.IsSelected) && IsFilterTypes || IsFilterDate;
            IsExtraFiltering = isAnyFilterTypesSelected;

            if (isAnyFilterTypesSelected)
            {
                // A refilter is needed only when a filter is active. The flag keeps the tri-state
                // and IsExtraFiltering just computed from being replaced.
                skipFilterUpdate = true;
                UpdateFilteredCollection();
                skipFilterUpdate = false;
            }
        }

        public void ClearFilterTextCommand()
        {
            FilterText = string.Empty;
        }

        public async void StartConnectionCommand()
        {
            // The same command both starts and stops. Stopping ends the link and cancels
            // historyToken, which the retry and error branches check before showing anything.
            if (IsReadingHistory)
            {
                IsReadingHistory = false;
                CloseConnection();
                historyToken.Cancel();
            }
            else
            {
                // Reading is refused while another part of the application holds the configuration
                // port.
                if (_serialPortChecker.IsConfigurationPortInUse)
                {
                    await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.DeviceIsOccupied,
                        Resource.EventsHistory, displayConnection: false);
                    return;
                }

                // Both first-try flags are reset so the code dialogs of this run open in their
                // first-attempt state.
                _isFirstTry = true;
                _isFirstTryOsmPassword = true;
                CanSaveToFile = true;

                // Clearing resets the progress, device info and events, so a new read never mixes
                // its events with an earlier device's.
                ClearCommand();

                StartReadHistory();
            }
        }

        public async void StartReadHistory()
        {
            PauseResumeContent = Resource.HistoryPause;

            // A new source for every run, because the previous one may already be cancelled.
            historyToken = new CancellationTokenSource();
            
            // TryReadHistory and every retry it makes run on a pool thread; the connection is
            // closed only after all of them have finished.
            await Task.Run(() => TryReadHistory(historyToken));

            CloseConnection();
        }

        public async Task TryReadHistory(CancellationTokenSource cancellationToken)
        {
            try
            {
                IsReadingHistory = true;

                // TokenSource is replaced on every attempt, so the OSM branches below see a
                // cancellation only if it was made during this attempt, for example by
                // CloseCommand.
                TokenSource = new CancellationTokenSource();

                // ReadHistory blocks until the connection service finishes, so the exceptions
                // below come straight from the read or from a sector callback.
                ReadHistory(cancellationToken.Token);
            }
            catch (WrongCodeException ex)
            {
                IsReadingHistory = false;
                _logger.Error($"Wrong pin code {ex}");

                // With _codeError set the next GetSnapCode ignores the stored code and shows the
                // PIN dialog. Retries call this method recursively with no limit on their number.
                _codeError = true;
                await TryReadHistory(historyToken);
            }
            catch (DeviceTemporarilyBlockedException ex)
            {
                IsReadingHistory = false;
                _logger.Error($"Device temporarily blocked {ex}");

                _codeError = true;
                // The extra flag makes that PIN dialog use its temporarily-blocked variant.
                _deviceTemporarilyBlocked = true;
                await TryReadHistory(historyToken);
            }
            catch (WrongOsmPaswordException ex)
            {
                IsReadingHistory = false;
                if (TokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"Wrong OSM password {ex}");

                await TryReadHistory(historyToken);
            }
            catch (OsmConnectionDataException ex)
            {
                IsReadingHistory = false;
                if (TokenSource.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"Wrong OSM data {ex}");

                await TryReadHistory(historyToken);
            }
            catch (ConnectionException ex)
            {
                IsReadingHistory = false;
                // A connection or port failure after the user has cancelled is ignored, so
                // stopping a read never shows an error dialog.
                if (cancellationToken.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"Connection failed {ex}");

                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.ConnectionFailed, Resource.EventsHistory, displayConnection: true);
            }
            catch (SerialPortException ex)
            {
                IsReadingHistory = false;
                if (cancellationToken.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"Cannot start connection on selected port {ex}");

                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.PortConnectionFailed, Resource.EventsHistory, displayConnection: true);
            }
            catch (NotSupportedDeviceException ex)
            {
                IsReadingHistory = false;
                if (cancellationToken.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"Device is not supported {ex}");

                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.DeviceIsNotSupported, Resource.EventsHistory, displayConnection: false);
            }
            catch (OsmClientException ex)
            {
                IsReadingHistory = false;
                if (cancellationToken.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"OSM client exception \"{ex.Message}\" {ex}");

                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.OsmConnectionError, Resource.EventsHistory, displayConnection: true);
            }
            catch (HistoryOverridenException)
            {
                IsReadingHistory = false;
                ProgressPercent = 100;
            }
            catch (Exception ex)
            {
                IsReadingHistory = false;
                if (cancellationToken.Token.IsCancellationRequested)
                {
                    return;
                }
                _logger.Error($"Problem with reading events history {ex}");

                await DialogAssistant.ShowInfoDialog(_navigationService, this, Resource.ProblemWithReadingEventsHistory, Resource.EventsHistory, displayConnection: true);
            }
        }

        protected void UpdateFilteredCollection(int eventsInserted = -1)
        {
            // Incremental path, used after a sector is decoded: eventsInserted is the size of the
            // new batch at the front of LogEvents. Only those items are filtered and added, so
            // earlier rows are not rebuilt.
            if (eventsInserted != -1)
            {
                // The batch is reversed and each item inserted at index 0, which puts the batch
                // back in its original order at the top.
                var events = LogEvents.Take(eventsInserted).Where(FilterFunction).Reverse().ToArray();

                // Grouping continues from the current top row. Items with its date take its
                // group id and join that group.
                var topRow = FilteredLogEvents.FirstOrDefault();
                var currentGroupDate = topRow?.GroupDate ?? DateTime.MinValue;
                var currentGroupId = topRow?.Group.GroupId ?? _groupId;
                for (int i = 0; i < events.Length; i++)
                {
                    var item = events[i];
                    item.IsGroupStarter = false;
                    if (currentGroupDate != item.GroupDate)
                    {
                        if (i > 0)
                        {
                            // At a date change the previously inserted item is flagged. After all
                            // inserts it sits first in its run, just above the existing rows.
                            // Example: top date D1, batch [a:D0, b:D0, c:D1] is processed c, b, a;
                            // at b, c becomes the starter of the D1 rows.
                            events[i - 1].IsGroupStarter = true;
                        }

                        currentGroupDate = item.GroupDate;
                        _groupId++;
                        currentGroupId = _groupId;
                    }
                    else if (i == 0 && topRow != null)
                    {
                        topRow.IsGroupStarter = false;
                    }

                    item.Group.GroupId = currentGroupId;
                    FilteredLogEvents.Insert(0, item);
                }

                if (events.Length > 0)
                {
                    events[events.Length - 1].IsGroupStarter = true;
                }

                RaisePropertyChanged(() => FilteredLogEvents);

                return;
            }

            // Full rebuild path: every event in LogEvents is filtered again and the groups are
            // renumbered from the beginning.
            var eventsArray = LogEvents.Where(FilterFunction).ToArray();

            var newFilteredLogEvents = new List<LogEvent>();

            if (!skipFilterUpdate)
            {
                // Tri-state selection: all types selected gives true, some gives null, none gives
                // false. The field is set directly so the property setter does not refilter again.
                if (FilteringEventTypes.All(ft => ft.IsSelected))
                {
                    _isAnyFilterTypesSelected = true;
                }
                else if (FilteringEventTypes.Any(ft => ft.IsSelected))
                {
                    _isAnyFilterTypesSelected = null;
                }
                else
                {
                    _isAnyFilterTypesSelected = false;
                }

                RaisePropertyChanged(() => IsAnyFilterTypesSelected);

                // Here null counts as selected, so a partial selection marks extra filtering as
                // active when type filtering is on.
                var isAnyFilterTypesSelected = IsAnyFilterTypesSelected != false && IsFilterTypes || IsFilterDate;
                IsExtraFiltering = isAnyFilterTypesSelected;
            }

            var currentGroupDate2 = DateTime.MinValue;
            for (int i = 0; i < eventsArray.Length; i++)
            {
                var item = eventsArray[i];
                item.IsGroupStarter = false;
                // The first item of each run of equal GroupDate becomes the group starter and
                // opens a new group id. Example: dates D1, D1, D2 give starters at items 0 and 2,
                // with ids n+1, n+1 and n+2.
                if (currentGroupDate2 != item.GroupDate)
                {
                    item.IsGroupStarter = true;
                    currentGroupDate2 = item.GroupDate;
                    _groupId++;
                }

                item.Group.GroupId = _groupId;
                newFilteredLogEvents.Add(item);
            }

            // A new collection instance makes bindings reload the whole list instead of applying
            // item changes one by one.
            FilteredLogEvents = new ObservableCollection<LogEvent>(newFilteredLogEvents);

            CollectionChanged?.Invoke();
        }

        private void ReadHistory(CancellationToken token)
        {
            var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();

            // Every attempt, including retries after a wrong code, starts a fresh sector chain and
            // an empty byte map, so nothing from a failed attempt is exported.
            _lastSectorNumber = -1;
            _fifoMap = new List<byte>();

            historyInputModel = new ReadHistoryInputModel
            {
                Token = historyToken.Token,
                IsFirstTryConnection = _isFirstTry,
                ConnectionFeedback = new ConnectionFeedbackModel
                {
                    UpdateStepNumber = e => { },
                    ChangeProgressValue = e => { ProgressPercent = e; },
                    ReceivedMessageFromDevice = () => { },
                    GetSnapCode = async (serialNumber) =>
                    {
                        // The stored service or installer code for this serial is tried first.
                        // After a rejected code (_codeError) it is skipped so the user is asked
                        // instead.
                        var code = _codeError ? null : _appConfigurationService.GetServiceOrInstallerCode(serialNumber);

                        if (code == null)
                        {
                            // Dialogs must run on the main thread, while this callback is invoked
                            // from the pool thread running the read.
                            await base.AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                            {
                                var parameters = new PasswordDialogParams
                                {
                                    SerialNumber = serialNumber.ToString(),
                                    IsFirstTry = _isFirstTry,
                                    DialogType = _deviceTemporarilyBlocked ? PasswordDialogType.USP20TemporarilyBlocked : PasswordDialogType.Pin
                                };

                                var viewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                                viewModel.HostingModel = this;

                                var result = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(viewModel, parameters, null, token);

                                // A dismissed dialog cancels the whole read, and the callback then
                                // returns a null code.
                                if (result == null)
                                {
                                    historyToken.Cancel();
                                }
                                else
                                {
                                    code = result.DeviceCode;
                                }

                                _isFirstTry = false;
                            });
                        }

                        // Both flags are cleared once used, so only the request right after a
                        // rejected code skips the stored code.
                        _codeError = false;
                        _deviceTemporarilyBlocked = false;

                        return code;
                    },
                    GetOsmData = async ex =>
                    {
                        // The exception that caused this request chooses the explanation shown in
                        // the OSM dialog. Other exception types leave it empty.
                        var extraInfo = string.Empty;
                        if (ex is ConnectionException)
                        {
                            extraInfo = Resource.ProblemWithSerialNumber;
                        }
                        else if (ex is WrongCodeException)
                        {
                            extraInfo = Resource.InvalidAccessCode;
                        }
                        else if (ex is DeviceTemporarilyBlockedException)
                        {
                            extraInfo = Resource.DeviceIsTemporarilyBlocked;
                        }

                        OsmDataModel osmDataModel = null;
                        await base.AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            // The dialog is prefilled with the stored OSM serial, device code and
                            // type, so the user only corrects what is wrong.
                            var parameters = new PasswordDialogParams
                            {
                                DialogType = PasswordDialogType.Usp20Osm,
                                IsFirstTry = _isFirstTry,
                                SerialNumber = _appConfigurationService.GetOsmSerial(),
                                DeviceCode = _appConfigurationService.GetOsmDeviceCode(),
                                DeviceType = _appConfigurationService.GetOsmDeviceType()
                            };

                            var viewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            viewModel.ExtraInfo = extraInfo;
                            viewModel.HostingModel = this;

                            var result = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(viewModel, parameters, null, token);

                            if (result == null)
                            {
                                historyToken.Cancel();
                            }
                            else
                            {
                                osmDataModel = new OsmDataModel { DeviceCode = result.DeviceCode, SerialNumber = result.SerialNumber };
                            }

                            _isFirstTry = false;
                        });

                        // Null when the user dismissed the dialog, which has also cancelled
                        // historyToken.
                        return osmDataModel;
                    },
                    GetOsmPassword = async () =>
                    {
                        string result = null;
                        await base.AsyncDispatcher.ExecuteOnMainThreadAsync(async () =>
                        {
                            var parameters = new PasswordDialogParams
                            {
                                DialogType = PasswordDialogType.Usp20OsmPassword,
                                IsFirstTry = _isFirstTryOsmPassword,
                                Password = _appConfigurationService.GetOsmPassword(),
                            };

                            var viewModel = Mvx.IoCProvider.IoCConstruct<PasswordDialogViewModel>();
                            viewModel.HostingModel = this;

                            var actionResult = await _navigationService.Navigate<PasswordDialogParams, PasswordDialogParams>(viewModel, parameters, null, token);

                            if (actionResult == null)
                            {
                                historyToken.Cancel();
                            }
                            else
                            {
                                result = actionResult.Password;
                            }

                            _isFirstTryOsmPassword = false;
                        });

                        return result;
                    },
                },
                OnHistorySectorReceived = OnHistorySectorReceived,
                OnHistoryInfoReceived = info =>
                {
                    // SectorCount is the upper limit that OnHistorySectorReceived uses for
                    // SectorCurrent.
                    SectorCount = info.SectorsCount;
                },
                OnDeviceBasicInfoReceived = OnDeviceBasicInfoReceived
            };

            _logService.Reset();
            // Blocks until the whole history has been read or an exception is thrown; the
            // callbacks above run during this call.
            connectionService.ReadEventsHistory(historyInputModel);
            // Reached only when the read ends without an exception; failures reset the flag in
            // TryReadHistory instead.
            IsReadingHistory = false;
        }

        private void OnDeviceBasicInfoReceived(DeviceBasicInfo deviceBasicInfo)
        {
            Type = deviceBasicInfo.Type;
            SerialNumber = deviceBasicInfo.SerialNumber;
            HardwareVersion = deviceBasicInfo.HardwareVersion;
            FirmwareVersion = deviceBasicInfo.FirmwareVersion;
            // Kept only for the export header; it is not shown on screen.
            _fifoVersion = deviceBasicInfo.FifoVersion;

            // From now on DefaultSaveFileName starts with the device type and serial number.
            IsDeviceBasicInfo = true;
        }

        private bool FilterFunction(LogEvent e)
        {
            var found = true;
            // A case-insensitive substring match; blank or whitespace-only text does not filter.
            if (!string.IsNullOrWhiteSpace(_filterText))
                found &= e.Text.ToLower().Contains(_filterText.ToLower());

            if (IsFilterDate)
            {
                // Joins the date part of the date filter with the time of day of the time filter.
                // Example: date 03.05 with time 08:30 gives a bound of 03.05 08:30. Both bounds
                // are inclusive, and all four values must be set while date filtering is on.
                var filterDateTimeStart = FilterDateStart.Value.Date + FilterTimeStart.Value.TimeOfDay;
                var filterDateTimeEnd = FilterDateEnd.Value.Date + FilterTimeEnd.Value.TimeOfDay;

                found &= e.DateTime >= filterDateTimeStart;
                found &= e.DateTime <= filterDateTimeEnd;
            }

            if (IsFilterTypes)
            {
                // An event whose class has no entry in the list is kept. SingleOrDefault throws if
                // two entries share a class.
                var eventType = FilteringEventTypes.SingleOrDefault(type =>
                    type.EventClass == e.EventClass);
                if (eventType != null)
                {
                    found &= eventType.IsSelected;
                }
            }

            return found;
        }

        private bool OnHistorySectorReceived(HistoryLogicalSector sector)
        {
            // A new device object is created only when the sector's device type differs from the
            // current one, and the history service is given the same instance.
            if (_currentHistoryDevice == null || _currentHistoryDevice.Type != sector.Device)
            {
                _currentHistoryDevice = _deviceService.CreateNewDevice(sector.Device);
                _historyService.CurrentHistoryDevice = _currentHistoryDevice;
            }

            var success = true;

            // int.MaxValue is used when the sector has no page data, so such a sector only fits
            // the chain when it is the first one.
            var localAbsoluteSectorNumber = int.MaxValue;
            try
            {
                _logService.LoadEventsListForDevice(sector.Device);

                // A CRC failure is caught below and reported by returning false, and the sector is
                // not decoded.
                _historyService.CheckPageCrc(sector);

                localAbsoluteSectorNumber = (sector.PageData != null) ? sector.PageData.SequentialNumber : int.MaxValue;

                // ostatni odczytany sektor -1 (jak pierwszy) lub 
                // obecny sektor to poprzedni w serii (dziala ok, bo cofamy sie od wersji FIFO ro starszych, a trzeba robic ciaglosc z nowszymi)
                if ((_lastSectorNumber == -1) || (localAbsoluteSectorNumber == (_lastSectorNumber - 1)))  // jesli wszystko ok
                {
                    // The reverse here and the insert at index 0 below cancel out, so
                    // eventsInserted keeps the page's event order. Only the items produced by a
                    // single event come out reversed.
                    var events = _historyService.ProcessHistoryPage(sector).Reverse();

                    var eventsInserted = new List<LogEvent>();
                    foreach (var e in events)
                    {
                        var logEvent = _logService.GetEventName(e, EventsDirection.Reversed);
                        if (logEvent != null && logEvent.Any())
                        {
                            foreach (var item in logEvent)
                            {
                                eventsInserted.Insert(0, item);
                            }
                        }
                    }

                    // LogEvents is changed through the GUI-thread helper. The insert is issued
                    // before the incremental filter so that the filter reads the new batch at the
                    // front of the list.
                    WindowHelper.ExecuteOnGuiThread(() =>
                    {
                        LogEvents.InsertRange(0, eventsInserted);
                    });

                    // Capped at SectorCount so the counter never goes past the total the device
                    // reported.
                    if (SectorCurrent < SectorCount)
                    {
                        SectorCurrent++;
                    }

                    if (sector.RawData != null)
                    {
                        _fifoMap.AddRange(sector.RawData);
                    }

                    WindowHelper.ExecuteOnGuiThread(() =>
                    {
                        UpdateFilteredCollection(eventsInserted.Count);
                    });

                    // Example: after sector 120 is accepted, only 119 fits next; a 118 or a
                    // repeated 120 falls into the branch below.
                    _lastSectorNumber = localAbsoluteSectorNumber;
                }
                // ostatni odczytany sektor w tej samej serii
                // zapytaj algorytmu o pewne eventy
                else
                {
                    success = false;  // jesli wszystko nok
                    var eventsInserted = 0;
                    // A null event with Forward asks the log service for the events it still
                    // holds, and these are added before the sector is rejected.
                    var leftEvents = _logService.GetEventName(null, EventsDirection.Normal);
                    if (leftEvents != null && leftEvents.Any())
                    {
                        WindowHelper.ExecuteOnGuiThread(() =>
                        {
                            foreach (var item in leftEvents)
                            {
                                LogEvents.Insert(0, item);
                                // The count is taken inside the GUI-thread action so the
                                // incremental filter gets exactly the number of items just
                                // inserted.
                                eventsInserted++;
                            }

                            UpdateFilteredCollection(eventsInserted);
                        });
                    }
                }
            }
            catch (HistoryOverridenException ex)
            {
                _logger.Error($"History sector was overriden during reading history: {ex}");
                IsReadingHistory = false;
                ProgressPercent = 100;
                // Thrown on so that TryReadHistory can end the read as complete.
                throw;
            }
            catch (WrongCrcException ex)
            {
                _logger.Error($"Wrong crc for history sector {sector.PageData?.SequentialNumber}: {ex}");
                success = false;
            }
            catch (Exception ex)
            {
                _logger.Error($"Error reading history sector {sector.PageData?.SequentialNumber}: {ex}");
                success = false;
            }

            // False for a rejected, CRC-failed or erroring sector; the connection service that
            // invokes this callback receives it.
            return success;
        }

        protected IEnumerable<LogEvent> GetDataFromLogFile(string fileData)
        {
            // Reads the export written by GetLogBytesForEncryption: everything up to the first ';'
            // is split on '#' into type/serial, firmware/hardware, type, history format version
            // and Base64 bytes. Anything it cannot read gives an empty result.
            if (fileData == null)
            {
                return new LogEvent[0];
            }

            var indexOf = fileData.IndexOf(';');
            if (indexOf >= 0)
            {
                var headers = fileData.Substring(0, indexOf).Split('#');

                if (headers.Length > 1)
                {
                    // Base64 text can contain '/', which is harmless because only the first two
                    // fields are split on it. Serial numbers and versions must contain no '#' or
                    // '/' for their fields to come back intact.
                    var versionData = headers[0].Split('/');
                    string deviceTypeString = string.Empty;
                    string serialNumber = string.Empty;
                    if (versionData.Length >= 2)
                    {
                        deviceTypeString = versionData[0];
                        serialNumber = versionData[1];
                    }

                    var versions = headers[1].Split('/');
                    string firmwareVer = string.Empty;
                    string hardwareVer = string.Empty;
                    if (versions.Length >= 2)
                    {
                        firmwareVer = versions[0];
                        hardwareVer = versions[1];
                    }

                    if (headers.Length > 4)
                    {
                        // The third field is used only when the first one has no type.
                        if (string.IsNullOrEmpty(deviceTypeString))
                        {
                            deviceTypeString = headers[2];
                        }

                        // int.Parse and FromBase64String throw on malformed text; nothing here
                        // catches them, so the caller receives the exception.
                        int fifoVersion = int.Parse(headers[3]);

                        byte[] fifoData = Convert.FromBase64String(headers[4]);

                        var deviceType = _deviceService.GetDeviceTypeFromString(deviceTypeString);
                        // The screen takes on the identity of the file's device, so a new export
                        // gets that device's name. The format version is not passed in this info.
                        OnDeviceBasicInfoReceived(new DeviceBasicInfo
                        {
                            FirmwareVersion = firmwareVer,
                            HardwareVersion = hardwareVer,
                            SerialNumber = serialNumber,
                            Type = deviceType,
                        });

                        if (fifoData == null || fifoData.Length == 0)
                        {
                            return new LogEvent[0];
                        }

                        // The parser receives the bytes in the order they were written, that is,
                        // the order in which the sectors were accepted during the read.
                        var parser = new HistoryParser(fifoVersion, substractOffset: false);
                        parser.Feed(fifoData, fifoVersion);

                        // Returns a lazy sequence, so the event list for the device is loaded only
                        // when the caller starts enumerating.
                        return ParseAllEventsToLogEvents(parser.HistoryEvents, deviceType);
                    }
                }
            }

            return new LogEvent[0];
        }

        /// <summary>
        /// As an iterator, nothing here runs until the result is enumerated. The event list for the
        /// device is loaded before the first event is named.
        /// </summary>
        private IEnumerable<LogEvent> ParseAllEventsToLogEvents(IEnumerable<MonitorEventBase> baseEvents, DeviceType type)
        {
            _logService.LoadEventsListForDevice(type);

            foreach (var e in baseEvents)
            {
                var logEvent = _logService.GetEventName(e, EventsDirection.Normal);
                if (logEvent != null)
                {
                    foreach (var item in logEvent)
                    {
                        yield return item;
                    }
                }
            }
        }

        public byte[] GetLogBytesForEncryption()
        {
            // Null until a read has started, so before any read the export is empty.
            if (_fifoMap == null)
            {
                return new byte[0];
            }

            var builder = new StringBuilder();
            builder.Append($"{Type.ToString()}/{SerialNumber}#");
            builder.Append(FirmwareVersion + "/" + HardwareVersion + "#");
            // The type is written twice. The reader uses this copy only when the first field has
            // none.
            builder.Append($"{Type.ToString()}#");
            builder.Append($"{_fifoVersion.ToString()}#");
            var fifoBytes = _fifoMap.ToArray();
            if (fifoBytes == null)
            {
                fifoBytes = new byte[0];
            }

            // A closing '#' leaves an empty sixth field, so the reader's check for more than four
            // fields holds.
            builder.Append(Convert.ToBase64String(fifoBytes) + "#");
            builder.Append(";");
            // After the ';' comes a one-line RTF body. The reader ignores everything after the
            // separator.
            builder.Append(RtfBase + "Created with VALNOTEC Config}");

            var content = builder.ToString();
            // Encoding.Default is the platform's default encoding, so the bytes depend on the
            // platform the export runs on.
            return Encoding.Default.GetBytes(content);
        }

        private async void CloseConnection()
        {
            // Only an OsmServer link is ended here; other connection types are left as they are.
            if (_appConfigurationService.GetConnectionType() == ConnectionType.OsmServer)
            {
                var connectionService = Mvx.IoCProvider.Resolve<IConnectionService>();

                try
                {
                    // Ending the link runs on a pool thread and any failure is ignored. As an
                    // async void method, callers go on without waiting for it.
                    await Task.Run(() =>
                    {
                        connectionService.EndConnection(true);
                    });
                }
                catch
                {
                }
            }
        }

        private string GetInvalidText(DateTime? filterDateStart, DateTime? filterTimeStart, DateTime? filterDateEnd,
            DateTime? filterTimeEnd)
        {
            if (!(filterDateStart.HasValue && filterTimeStart.HasValue && filterDateEnd.HasValue &&
                  filterTimeEnd.HasValue))
            {
                return string.Empty;
            }

            // The same date-plus-time joining as FilterFunction. Example: start 05.03 10:00 and
            // end 05.03 09:00 gives InvalidDate; equal bounds are accepted.
            var filterDateTimeStart = filterDateStart.Value.Date + filterTimeStart.Value.TimeOfDay;
            var filterDateTimeEnd = filterDateEnd.Value.Date + filterTimeEnd.Value.TimeOfDay;

            if (filterDateTimeStart.CompareTo(filterDateTimeEnd) <= 0)
            {
                return string.Empty;
            }

            return Resource.InvalidDate;
        }
    }
}
