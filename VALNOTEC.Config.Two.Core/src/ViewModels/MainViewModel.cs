using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using VALNOTEC.Config.Two.Core.Factories;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels.ConfigurationViewModels;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Monitoring;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Jallanor.Domain.Rules;
using MvvmCross;
using MvvmCross.Navigation;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class MainViewModel : BaseViewModel
    {
        #region Variables

        private ObservableCollection<MenuItemBaseModel> _leftMenuTabs;
        private MenuItemBaseModel _mainTab;
        private IList<MenuItemBaseModel> _rightMenuTabs;
        private object _content;
        private string _headerText;
        private double _leftMenuWidth;
        private int _leftMenuIndex;
        private bool _tabsVisibility;
        private bool _tabsHidden;
        private bool _forceLeftMenuHidden;
        private int _contentColumnIndex;
        private int _contentColumnSpan;
        private string _filterText;
        private bool _inStartView;
        private int _leftMenuSelectedIndex;
        private object _leftMenuSelectedItemLast;
        private object _leftMenuSelectedItem;

        private MenuItemModel _summaryMenuItem;

        private NewConfigurationViewModel _newConfigurationViewModel;
        private StartViewModel _startViewModel;

        private IList<MenuItemModel> _connectionChannelsTabs;
        private IList<MenuItemModel> _valnotecProtocolTabs;
        private IList<MenuItemModel> _siaDc09ProtocolTabs;
        private IList<MenuItemModel> _leftMenuItemModels;

        private readonly IDataContext _context;
        private readonly IConfigurationService _configurationService;
        private readonly IAppConfigurationService _appConfigurationService;
        private readonly IDeviceService _deviceService;

        private ICollection<IChannel> _selectedChannels;

        private bool _isApplicationInitialized;

        private BaseViewModel _connectionChannelsViewModel;

        private Queue<IContextUpdater> _updateQueue = new Queue<IContextUpdater>();

        #endregion

        #region Properties

        public ObservableCollection<MenuItemBaseModel> LeftMenuTabs
        {
            get { return _leftMenuTabs; }
            set { SetProperty(ref _leftMenuTabs, value); }
        }

        public MenuItemBaseModel MainTab
        {
            get { return _mainTab; }
            set { SetProperty(ref _mainTab, value); }
        }

        public IList<MenuItemBaseModel> RightMenuTabs
        {
            get { return _rightMenuTabs; }
            set
            {
                SetProperty(ref _rightMenuTabs, value);
                // Listeners are notified on every set, even when the same list is assigned again.
                RightMenuUpdated?.Invoke(this, EventArgs.Empty);
            }
        }

        public IList<MenuItemBaseModel> RightMenuModelsDevice { get; private set; }

        public IList<MenuItemBaseModel> RightMenuModelsStart { get; private set; }

        public object Content
        {
            get { return _content; }
            set { SetProperty(ref _content, value); }
        }

        public string HeaderText
        {
            get { return _headerText; }
            set { SetProperty(ref _headerText, value); }
        }

        public double LeftMenuWidth
        {
            get { return _leftMenuWidth; }
            set { SetProperty(ref _leftMenuWidth, value); }
        }

        public int LeftMenuZIndex
        {
            get { return _leftMenuIndex; }
            set { SetProperty(ref _leftMenuIndex, value); }
        }

        public bool TabsVisibility
        {
            get { return _tabsVisibility; }
            set { SetProperty(ref _tabsVisibility, value); }
        }

        public bool TabsHidden
        {
            get { return _tabsHidden; }
            set { SetProperty(ref _tabsHidden, value); }
        }

        public bool ForceLeftMenuHidden
        {
            get { return _forceLeftMenuHidden; }
            set { SetProperty(ref _forceLeftMenuHidden, value); }
        }

        public int ContentColumnZIndex
        {
            get { return _contentColumnIndex; }
            set { SetProperty(ref _contentColumnIndex, value); }
        }

        public int ContentColumnSpan
        {
            get { return _contentColumnSpan; }
            set { SetProperty(ref _contentColumnSpan, value); }
        }

        public string FilterText
        {
            get { return _filterText; }
            set
            {
                if (value == _filterText)
                {
                    return;
                }
                // Emptying a filter that had text brings back the item that was selected before
                // the search.
                if (string.IsNullOrEmpty(value) && !string.IsNullOrEmpty(_filterText))
                {
                    LeftMenuSelectedItem = _leftMenuSelectedItemLast;
                }
                SetProperty(ref _filterText, value);
                Search(_filterText);
            }
        }

        public bool InStartView
        {
            get { return _inStartView; }
            set
            {
                SetProperty(ref _inStartView, value);
                WindowHelper.InStartView = value;
            }
        }

        /// <summary>
        /// This starts as true before any forced hide has happened.
        /// </summary>
        public bool WasMenuShownOnForceHide
        {
            get;
            set;
        } = true;

        public int LeftMenuSelectedIndex
        {
            get { return _leftMenuSelectedIndex; }
            set { SetProperty(ref _leftMenuSelectedIndex, value); }
        }

        public object LeftMenuSelectedItem
        {
            get { return _leftMenuSelectedItem; }
            set
            {
                // Any non-null selection clears the filter through the backing field, so Search is
                // not started. Only the bound text is refreshed.
                if (value != null)
                {
                    _filterText = string.Empty;
                }
                RaisePropertyChanged(() => FilterText);

                // Selecting the item that is already selected changes nothing further, though the
                // filter was still cleared above.
                if (_leftMenuSelectedItem != null && _leftMenuSelectedItem.Equals(value))
                {
                    return;
                }
                // The last selection is only updated from a non-null item. Setting null, as Search
                // does, keeps the item to return to.
                if (_leftMenuSelectedItem != null)
                {
                    _leftMenuSelectedItemLast = _leftMenuSelectedItem;
                }
                SetProperty(ref _leftMenuSelectedItem, value);
                SetContentCommand(value);
            }
        }

        public ConfigurationTitle ConfigurationTitle
        {
            get;
            set;
        }

        #endregion

        #region Events

        public event EventHandler RightMenuUpdated;

        #endregion

        #region Constructor

        public MainViewModel(IDataContext context, IConfigurationService configurationService, IAppConfigurationService appConfigurationService, IDeviceService deviceService)
        {
            _context = context;
            _configurationService = configurationService;
            _appConfigurationService = appConfigurationService;
            _deviceService = deviceService;

            _subscriptionTokens.Add(_messenger.Subscribe<StartViewInitializedMessage>(StartViewInitialized));
            // Strong references keep these handlers alive without another owner. The start view
            // and dialog subscriptions use the default reference kind.
            _subscriptionTokens.Add(_messenger.Subscribe<ClearConfigurationMessage>(ClearConfiguration,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.Subscribe<PrepareApplicationToNewConfigurationMessage>(PrepareApplication,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<NewConfigurationMessage>(Initialize,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<WrongConfigurationMessage>(WrongConfiguration,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<UpdateTitleMessage>(UpdateTitle,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<LeftMenuSelectMessage>(SetLeftMenuItem,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ShowConnectionChannelsDialogMessage>(ShowConnectionChannelsDialog,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ConnectionChannelsChangedMessage>(ChangeConnectionChannels,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ProtocolChangedMessage>(ChangeProtocol,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ConfigurationLoadedMessage>(ConfigurationLoaded,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ShowDialogInMainViewMessage>(ShowDialogInMainView));
            _subscriptionTokens.Add(_messenger.Subscribe<UpdateCurrenctContextMessage>(UpdateCurrentContext,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            // An issue report takes the configuration with the edits of the page that is open.
            _subscriptionTokens.Add(_messenger.Subscribe<PrepareConfigMessage>(message => OpenedViewUpdateContext(false),
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<RefreshSummaryMessage>(UpdateConnectionChannelsContext,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ConfigurationFailedToInitializeMessage>(ConfigurationFailedToLoad,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
            _subscriptionTokens.Add(_messenger.SubscribeOnMainThread<ConfigurationFullyInitializedMessage>(ConfigurationFullyInitialized,
                MvvmCross.Plugin.Messenger.MvxReference.Strong));
        }

        private void ConfigurationFullyInitialized(ConfigurationFullyInitializedMessage message)
        {
            InStartView = false;
            RightMenuUpdated?.Invoke(this, EventArgs.Empty);
            // A fully loaded configuration leaves the start view and opens the summary.
            LeftMenuSelectedIndex = 1;
            LeftMenuSelectedItem = _summaryMenuItem;
        }

        private void ConfigurationFailedToLoad(ConfigurationFailedToInitializeMessage message)
        {
            InStartView = true;
            RightMenuUpdated?.Invoke(this, EventArgs.Empty);

            // A configuration that fails to load returns to the start view.
            _navigationService.Navigate(_startViewModel);
        }

        #endregion

        #region MessageActions

        private async void ShowDialogInMainView(ShowDialogInMainViewMessage message)
        {
            var infoViewModel = MvvmCross.Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
            infoViewModel.Title = message.Header;
            infoViewModel.InfoMessage = message.Text;
            // The dialog shows as an error whenever it is not an alert.
            infoViewModel.IsError = !message.IsAlert;
            infoViewModel.IsAlert = message.IsAlert;
            infoViewModel.IsOk = false;
            infoViewModel.DisplayConnectionButton = false;

            await _navigationService.Navigate(infoViewModel);
        }

        private void ChangeConnectionChannels(ConnectionChannelsChangedMessage message)
        {
            ChangeChannels(message.UpdateContext);
        }

        private void ChangeProtocol(ProtocolChangedMessage message)
        {
            WindowHelper.ExecuteOnGuiThread(() =>
            {
                switch (message.ProtocolType)
                {
                    case MonitoringStationProtocolType.ValnotecOsm:
                        foreach (var valnotecTab in _valnotecProtocolTabs)
                        {
                            if (LeftMenuTabs.Contains(valnotecTab))
                            {
                                continue;
                            }

                            switch (valnotecTab.Type)
                            {
                                case MenuItemType.SmsConnectionSettings:
                                    // The SMS tab is only added back when one of the selected
                                    // monitoring channels matches its channel type.
                                    if (!_selectedChannels.Any(c => valnotecTab.Content is IConnectionChannel connectionChannel && connectionChannel.ChannelType == c.Type))
                                    {
                                        continue;
                                    }
                                    LeftMenuTabs.Add(valnotecTab);
                                    break;

                                case MenuItemType.ValnotecProtocolSettings:
                                    var smartHomeTab = LeftMenuTabs.SingleOrDefault(tab => tab.Type == MenuItemType.SmartHome);
                                    var indexOfSmartHome = LeftMenuTabs.IndexOf(smartHomeTab);
                                    // If no SmartHome tab exists, IndexOf gives -1 and the tab is
                                    // inserted at the top. SingleOrDefault throws if more than one
                                    // SmartHome tab is present.
                                    LeftMenuTabs.Insert(indexOfSmartHome + 1, valnotecTab);
                                    break;
                            }
                        }

                        foreach (var siaDc09ProtocolTab in _siaDc09ProtocolTabs)
                        {
                            LeftMenuTabs.Remove(siaDc09ProtocolTab);
                        }

                        break;
                    case MonitoringStationProtocolType.SiaIpDc09:
                        foreach (var siaDc09ProtocolTab in _siaDc09ProtocolTabs)
                        {
                            if (!LeftMenuTabs.Contains(siaDc09ProtocolTab) && siaDc09ProtocolTab.Type == MenuItemType.SiaConnectionSettings)
                            {
                                var smartDevice = LeftMenuTabs.SingleOrDefault(tab => tab.Type == MenuItemType.SmartHome);
                                var indexOfSmart = LeftMenuTabs.IndexOf(smartDevice);
                                LeftMenuTabs.Insert(indexOfSmart + 1, siaDc09ProtocolTab);
                            }
                        }

                        foreach (var valnotecProtocolTab in _valnotecProtocolTabs)
                        {
                            LeftMenuTabs.Remove(valnotecProtocolTab);
                        }

                        break;
                }

                // Before the start view has been initialized once, no menu change is announced.
                if (_isApplicationInitialized)
                {
                    _messenger.Publish(new LeftMenuItemsChangedMessage(this));
                }
            });
        }

        private async void ShowConnectionChannelsDialog(ShowConnectionChannelsDialogMessage obj)
        {
            // This stays null until a configuration with a connection channels tab has been
            // prepared.
            if (_connectionChannelsViewModel == null)
            {
                return;
            }

            if (await _connectionChannelsViewModel.BeforeNavigate())
            {
                await NavigateTo(_connectionChannelsViewModel);
            }
        }

        #endregion

        #region PublicMethods

        public override void Prepare()
        {
            PrepareRightMenu();

            TabsVisibility = true;
            TabsHidden = false;
            // Positive infinity lets the menu take its full width. It is also used when the tabs
            // are toggled or slid back in.
            LeftMenuWidth = double.PositiveInfinity;
            LeftMenuZIndex = 0;
            ContentColumnZIndex = 1;
            ContentColumnSpan = 1;

            _messenger.Publish(new InitializeAppConfigurationMessage(this));
        }

        private void StartViewInitialized(StartViewInitializedMessage message)
        {
            // The first call opens the start view and checks for a newer version after one second
            // on a worker thread. Later calls only republish the menu and the title.
            if (!_isApplicationInitialized)
            {
                InStartView = true;
                _navigationService.Navigate(_startViewModel);

                Task.Run(() =>
                {
                    Thread.Sleep(1000);
                    if (Mvx.IoCProvider.Resolve<IUpdateService>().IsNewerVersionAvailable(true))
                    {
                        _navigationService.Navigate<NewApplicationVersionDialogViewModel>();
                    }
                });

                _isApplicationInitialized = true;
            }
            else
            {
                _messenger.Publish(new LeftMenuItemsChangedMessage(this));
                _messenger.Publish(new UpdateTitleMessage(this, _configurationService.GetConfigurationTitle()));
            }
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            if (_leftMenuItemModels == null)
            {
                return;
            }

            foreach (var model in _leftMenuItemModels)
            {
                // Every left menu view is disposed together with the connection channels view.
                model.Content?.Dispose();
            }

            _connectionChannelsViewModel?.Dispose();
        }

        public void OpenTabsCommand()
        {
            // A menu that is forced hidden and already hidden cannot be reopened by the toggle.
            if (ForceLeftMenuHidden && TabsHidden)
            {
                return;
            }

            // Hidden mode is turned on exactly when the menu was visible before the toggle. When
            // collapsed, the menu sits above the content, and the content spans both columns.
            TabsHidden = TabsVisibility;

            TabsVisibility = !TabsVisibility;
            LeftMenuWidth = TabsVisibility ? double.PositiveInfinity : Constants.LeftMenuHiddenWidth;
            LeftMenuZIndex = TabsVisibility ? 0 : 2;
            ContentColumnZIndex = TabsVisibility ? 1 : 0;
            ContentColumnSpan = TabsVisibility ? 1 : 2;
        }

        public void SlideTabsCommand(bool show)
        {
            // Sliding only works in hidden mode, where the collapsed menu is shown over the
            // content and hidden again without changing the layout.
            if (!TabsHidden)
            {
                return;
            }

            TabsVisibility = show;
            LeftMenuWidth = show ? double.PositiveInfinity : Constants.LeftMenuHiddenWidth;
        }

        public void SetContentCommand(object obj)
        {
            SetContent(obj, true);
        }

        public void ShowDialogCommand(object obj)
        {
            ShowMenuItemContent(obj);
        }

        private async void ShowMenuItemContent(object obj)
        {
            if (obj is MenuNodeModel menuNode)
            {
                if (menuNode.Content == null)
                {
                    return;
                }

                if (await menuNode.Content.BeforeNavigate())
                {
                    await NavigateTo(menuNode.Content);
                }
            }
        }

        public async void SetContent(object obj, bool updateActionBarTitle)
        {
            if (obj is MenuItemModel item)
            {
                // The current view model is recorded for every menu item, even one without
                // content, before any navigation happens.
                _configurationService.CurrentViewModel = item.Content;
            }

            switch (obj)
            {
                case MenuItemModel itemModel when itemModel.Content != null:
                    {
                        var menuItem = itemModel;

                        switch (menuItem.Content)
                        {
                            case ReadConfigurationViewModel readConfigurationViewModel:
                                OpenedViewUpdateContext();
                                if (await CanLoadNewConfig(null))
                                {
                                    if (await readConfigurationViewModel.StartReadConfigurationCommand())
                                    {
                                        if (_context.CurrentContext.SerialNumber != null)
                                        {
                                            _configurationService.UpdateTitle(_context.CurrentContext.SerialNumber.Value.ToString(), _context.ObservableDevice.Type, false);
                                        }
                                    }
                                }

                                break;
                            case RestoreDefaultsViewModel restoreDefaultsViewModel:
                                await restoreDefaultsViewModel.RestoreDefaultsCommand();
                                break;
                            default:
                                {
                                    if (menuItem.Content is IContextChecker)
                                    {
                                        OpenedViewUpdateContext();
                                    }
                                    if (menuItem.Content is WriteConfigurationDialogViewModel || menuItem.Content is ISaveConfigurationViewModel)
                                    {
                                        // Writing or saving is refused while a field fails
                                        // validation. The published message selects the first tab
                                        // with a wrong value.
                                        if (!ValidatorAssistant.ValidateFields(this, _messenger, _navigationService))
                                        {
                                            _messenger.Publish(new WrongConfigurationMessage(this));
                                            return;
                                        }
                                        if (_context.CpxObservableDevice != null)
                                        {
                                            // A smart home rule with no actions or no events asks
                                            // for confirmation, and No cancels the write or save.
                                            // The dialog model is built even when it is not shown.
                                            var isSmartHomeEmpty = _context.CpxObservableDevice.SmartHomeConfiguration.Rules.Any(r => r.Actions.Count() == 0 || r.Events.Count() == 0);
                                            var confirmationModel = DialogAssistant.AskUser(DialogType.Confirmation);
                                            confirmationModel.Title = Resource.SmartHomeConfiguration;
                                            confirmationModel.ConfirmationMessage = Resource.EmptyRulesConfigurationSaveConfirmation;

                                            if (isSmartHomeEmpty)
                                            {
                                                var result = await _navigationService.Navigate<DialogResult>(confirmationModel);
                                                if (result == DialogResult.No)
                                                {
                                                    return;
                                                }
                                            }
                                        }
                                    }
                                    // The events history opens directly, without BeforeNavigate
                                    // and without changing the header.
                                    if (menuItem.Content is EventsHistoryViewModelBase)
                                    {
                                        menuItem.Content.ViewAppearing();
                                        await _navigationService.Navigate(menuItem.Content);
                                        return;
                                    }
                                    // Dialogs and the open configuration view keep the current
                                    // header.
                                    if (!(menuItem.Content is BaseDialogViewModel) &&
                                        !(menuItem.Content is IOpenConfigurationViewModel))
                                    {
                                        HeaderText = menuItem.Content.Title;
                                    }

                                    if (menuItem.Content is IOpenConfigurationViewModel)
                                    {
                                        if (!await CanLoadNewConfig(_context.FileContext))
                                        {
                                            return;
                                        }
                                    }

                                    // A new configuration always returns here, so the generic
                                    // navigation below never runs for it.
                                    if (menuItem.Content is NewConfigurationViewModel)
                                    {
                                        if (await CanLoadNewConfig(_context.FileContext))
                                        {
                                            if (await menuItem.Content.BeforeNavigate())
                                            {
                                                await NavigateTo(menuItem.Content);
                                            }
                                        }

                                        return;
                                    }

                                    if (await menuItem.Content.BeforeNavigate())
                                    {
                                        await NavigateTo(menuItem.Content);
                                    }
                                    else
                                    {
                                        // When the view refuses navigation, the previous tab is
                                        // selected again.
                                        LeftMenuSelectedItem = _leftMenuSelectedItemLast;
                                    }
                                }

                                break;
                        }

                        break;
                    }
                case MenuNodeModel nodeModel when nodeModel.Content != null:
                    ShowMenuItemContent(obj);
                    break;
            }
        }

        private void UpdateCurrentContext(UpdateCurrenctContextMessage message)
        {
            OpenedViewUpdateContext(false);
        }

        public void OpenedViewUpdateContext(bool validates = true)
        {
            if (InStartView)
            {
                return;
            }

            // After NavigateTo at most one updater stays queued, the view navigated to last. It is
            // updated in place here and not dequeued.
            if (_updateQueue.Count > 0)
            {
                _updateQueue.Peek().UpdateContext(_context.CurrentContext, validates);
            }

            SynchronizeEvents();

            SynchronizeConnectionChannels();

            SynchronizePartitions(validates);
        }

        private void SynchronizeConnectionChannels()
        {
            var connectionChannelsTab = LeftMenuTabs.FirstOrDefault(el => el.Content is ConnectionChannelsBaseViewModel);

            if (connectionChannelsTab == null)
            {
                return;
            }

            if (!(connectionChannelsTab.Content is ConnectionChannelsBaseViewModel viewModel))
            {
                return;
            }

            viewModel.ViewAppearing();
            viewModel.UpdateContext(_context.CurrentContext, true);
        }

        public async Task<bool> CanLoadNewConfig()
        {
            var result = await AskSaveCurrentConfiguration(_context.FileContext);
            // Loading may go ahead unless the save prompt ended as YesOption.
            return result != DialogResult.YesOption;
        }

        public async Task<bool> CanLoadNewConfig(IDevice checkedContext)
        {
            return true;
        }

        private async Task<DialogResult> AskSaveCurrentConfiguration(IDevice checkedContext)
        {
            if (checkedContext == null)
            {
                var whatWasChangedFromLastSave = _configurationService.GetWhatWasChanged(_context.FileContext, _context.CurrentContext);
                var whatWasChangedFromDevice = _configurationService.GetWhatWasChanged(_context.DeviceContext, _context.CurrentContext);
                var reallyChanged = whatWasChangedFromLastSave.DetectorsGroup || whatWasChangedFromLastSave.SystemConfiguration ||
                                    whatWasChangedFromLastSave.UsersGroup;

                var reallyChangedFromDevice = whatWasChangedFromDevice.DetectorsGroup || whatWasChangedFromDevice.SystemConfiguration ||
                                    whatWasChangedFromDevice.UsersGroup;

                if (!reallyChanged || !reallyChangedFromDevice)
                {
                    return DialogResult.Accepted;
                }
            }
            else
            {
                var whatWasChanged = _configurationService.GetWhatWasChanged(checkedContext, _context.CurrentContext);
                var reallyChanged = whatWasChanged.DetectorsGroup || whatWasChanged.SystemConfiguration || whatWasChanged.UsersGroup || whatWasChanged.SmartDevices;

                if (!reallyChanged)
                {
                    return DialogResult.Accepted;
                }
            }

            var dialogResult = DialogResult.YesOption;

            var model = DialogAssistant.AskUser(DialogType.SaveConfiguration);
            dialogResult = await _navigationService.Navigate<DialogResult>(model);

            // Any answer other than NoOption or Accepted, including closing the dialog, is treated
            // as YesOption.
            if (dialogResult != DialogResult.NoOption && dialogResult != DialogResult.Accepted)
            {
                dialogResult = DialogResult.YesOption;
            }

            return dialogResult;
        }

        private async Task<object> NavigateTo(BaseViewModel viewModel)
        {
            object result = null;
            if (!viewModel.Renavigate)
            {
                result = await _navigationService.Navigate(viewModel);
                // Dialogs, and navigation made before a device context exists, neither flush nor
                // join the update queue.
                if (_context.CurrentContext != null && _context.ObservableDevice != null && !(viewModel is BaseDialogViewModel))
                {
                    await Task.Run(() =>
                    {
                        // The previous view's edits are written into the current context on a
                        // worker thread before the new view is queued. This way the queue only
                        // ever holds the view now shown.
                        while (_updateQueue.Count > 0)
                        {
                            _updateQueue.Dequeue().UpdateContext(_context.CurrentContext, true);
                        }
                    });

                    if (viewModel is IContextUpdater)
                    {
                        _updateQueue.Enqueue(viewModel as IContextUpdater);
                    }
                }
            }
            else if (viewModel.Renavigate)
            {
                result = await viewModel.RenavigateAction();

                // After a renavigation leaves nothing selected outside the start view, the summary
                // is selected so the content area is not left empty.
                if (LeftMenuSelectedItem == null && !InStartView)
                {
                    LeftMenuSelectedItem = _summaryMenuItem;
                }
            }

            return result;
        }

        private void PrepareApplication(PrepareApplicationToNewConfigurationMessage message)
        {
            var userCodeLength = Mvx.IoCProvider.Resolve<IMemoryMapService>()
                .GetParam<CpxUserCodeLength>(_context.CurrentContext.Config).Value;
            // The access code length is clamped to the range 4 to 7 when the device supports
            // setting it, and is fixed at 7 otherwise. For example, a stored value of 3 gives 4, 9
            // gives 7, and 5 stays 5.
            _context.ObservableDevice.AccessCodeLength = _context.ObservableDevice.Support.AccessCodeLength
                ? (userCodeLength < 4
                    ? 4
                    : userCodeLength > 7
                        ? 7
                        : userCodeLength)
                : 7;

            // The left menu is rebuilt for the current context, and the menu item models are kept
            // for lookups by type and content.
            var leftTabs = LeftMenuFactory.GetLeftMenuItems(_context.CurrentContext);
            _leftMenuItemModels = leftTabs.OfType<MenuItemModel>().ToList();

            LeftMenuTabs = new ObservableCollection<MenuItemBaseModel>(leftTabs);

            var connectionChannelsTab = _leftMenuTabs.SingleOrDefault(e => e.Type == MenuItemType.ConnectionChannels);

            if (connectionChannelsTab != null)
            {
                _connectionChannelsViewModel = connectionChannelsTab.Content;

                RefreshConnectionChannelsTabs();
            }

            RefreshProtocolTabs();

            // One completed preparation is counted for the configuration service.
            _configurationService.DonePreparations += 1;
        }

        private void RefreshProtocolTabs()
        {
            // Only the protocol tabs that this model's left menu has are listed.
            _valnotecProtocolTabs = _leftMenuItemModels.Where(e => e.Type == MenuItemType.ValnotecProtocolSettings || e.Type == MenuItemType.SmsConnectionSettings).ToList();

            _siaDc09ProtocolTabs = _leftMenuItemModels.Where(e => e.Type == MenuItemType.SiaConnectionSettings).ToList();
        }

        private void UpdateConnectionChannelsContext(RefreshSummaryMessage message)
        {
            if (!message.RefreshChannels)
            {
                return;
            }

            if (_context.CurrentContext.AuthorizationType != AuthorizationType.Installer)
            {
                if (_selectedChannels == null)
                {
                    return;
                }

                foreach (var tab in _connectionChannelsTabs)
                {
                    var connectionChannelViewModel = tab.Content as IConnectionChannel;

                    // Only channels that are both selected and shown are refreshed, without
                    // validation. Manufacturer authorization skips them all.
                    if (_selectedChannels.Any(e => e.Type == connectionChannelViewModel.ChannelType) && connectionChannelViewModel.IsShown)
                    {
                        (tab.Content as IContextUpdater)?.UpdateContext(_context.CurrentContext, false);
                    }
                }
            }
        }

        private void RefreshConnectionChannelsTabs()
        {
            _connectionChannelsTabs = new List<MenuItemModel>();

            AddConnectionChannel(MenuItemType.GprsConnectionSettings);
            AddConnectionChannel(MenuItemType.PstnConnectionSettings);
            AddConnectionChannel(MenuItemType.IpConnectionSettings);
            AddConnectionChannel(MenuItemType.SmsConnectionSettings);
        }

        private void AddConnectionChannel(MenuItemType type)
        {
            var tab = _leftMenuItemModels.SingleOrDefault(e => e.Type == type);

            if (tab != null)
            {
                // Only tabs whose content is an IConnectionChannel are kept, because
                // ChangeChannels casts their content to that type.
                if (!(tab.Content is IConnectionChannel))
                {
                    return;
                }
                _connectionChannelsTabs.Add(tab);
            }
        }

        private void UpdateTitle(UpdateTitleMessage message)
        {
            ConfigurationTitle = message.ConfigurationTitle;
        }

        private void SetLeftMenuItem(LeftMenuSelectMessage message)
        {
            var itemToSelect = LeftMenuTabs.OfType<MenuItemModel>().FirstOrDefault(el => el.Type == message.MenuItemToSelect);
            if (itemToSelect == null)
            {
                return;
            }
            LeftMenuSelectedItem = itemToSelect;
            (itemToSelect.Content as IListItemSelector)?.SelectListItem(message.ListItemToSelect);
        }

        private void ClearConfiguration(ClearConfigurationMessage message)
        {
            if (_leftMenuItemModels != null)
            {
                // The queue is cleared before the views are disposed, so no disposed view gets a
                // later UpdateContext call.
                _updateQueue.Clear();
                foreach (var model in _leftMenuItemModels)
                {
                    model.Content?.Dispose();
                }
                _connectionChannelsViewModel?.Dispose();
            }

            // The services count finished clear and prepare steps, so each handler must add
            // exactly one.
            _configurationService.DoneClearances += 1;
        }

        private void ConfigurationLoaded(ConfigurationLoadedMessage message)
        {
            foreach (var tab in LeftMenuTabs)
            {
                if (tab.Content is IContextUpdater updater)
                {
                    updater.UpdateContext(_context.CurrentContext, message.ValidateErrors);
                }
            }

            SynchronizeEvents();

            if (message.UpdateFileContext)
            {
                // These snapshots of the current context become the baselines that
                // GetWhatWasChanged compares against when the save prompt is decided.
                _context.FileContext = _deviceService.GetDeviceClone(_context.CurrentContext);
            }

            if (message.UpdateDeviceContext)
            {
                _context.DeviceContext = _deviceService.GetDeviceClone(_context.CurrentContext);
            }

            if (_context.CurrentContext.Properties.Support.SmartHomeConfiguration)
            {
                _messenger.Publish(new CheckMissingSmartHomeDevicesMessage(this));
            }
        }

        public void SynchronizeEvents()
        {
            // Tabs synchronize in ascending SynchronizeOrder. The device service runs only after
            // all of them, so it sees their results.
            var eventSynchronizers = LeftMenuTabs.Select(el => el.Content).OfType<IEventsSynchronizer>().OrderBy(el => el.SynchronizeOrder);

            foreach (var synchronizer in eventSynchronizers)
            {
                synchronizer.SynchronizeEvents();
            }

            _deviceService.Synchronize(_context.CurrentContext, _context.ObservableDevice);
        }

        public void SynchronizePartitions(bool validates)
        {
            var partitionSynchronizers = LeftMenuTabs.Select(el => el.Content).OfType<IPartitionSynchronizer>();

            foreach (var synchronizer in partitionSynchronizers)
            {
                synchronizer.RefreshPartitions(_context.CurrentContext, validates);
            }
        }

        private void Initialize(NewConfigurationMessage message)
        {
            _appConfigurationService.SetAdminCode(null);
            _selectedChannels = _context.ObservableDevice.MonitoringChannels;
            // Single throws unless exactly one Summary tab was built by PrepareApplication.
            _summaryMenuItem = _leftMenuItemModels.Single(e => e.Type == MenuItemType.Summary);
            MainTab = _summaryMenuItem;

            if (_context.CurrentContext.AuthorizationType == AuthorizationType.Installer)
            {
                // Under installer authorization, the tabs flagged HiddenForInstaller are
                // removed from the menu.
                var hiddenForInstallerTabs = LeftMenuTabs.Where(e => e.HiddenForInstaller).ToArray();
                foreach (var tab in hiddenForInstallerTabs)
                {
                    LeftMenuTabs.Remove(tab);
                }
                RaisePropertyChanged(() => LeftMenuTabs);
            }

            // The initial channel layout is built without refreshing the connection channels
            // context.
            ChangeChannels(false);
        }

        private void WrongConfiguration(WrongConfigurationMessage message)
        {
            // The tab whose view holds the first wrong field is selected, and an advanced scope
            // view is expanded first so the field can be seen.
            var wrongMenuModel = _leftMenuItemModels.FirstOrDefault(m => m.Content == ValidatorAssistant.FirstWrongModel);

            if (wrongMenuModel != null)
            {
                if (wrongMenuModel is MenuItemModel wrongMenuItemModel)
                {
                    if (wrongMenuItemModel.Content is IViewModelWithAdvancedScope advModel)
                    {
                        advModel.IsExpanded = true;
                    }
                }

                LeftMenuSelectedItem = wrongMenuModel;
            }
        }

        private async void Search(string filterText)
        {
            if (string.IsNullOrEmpty(filterText))
            {
                return;
            }

            var searchedElementsGroups = new List<SearchedElementsGroup>();

            _messenger.Publish(new SearchMessage(this, searchedElementsGroups, filterText));

            var searchViewModel = MvvmCross.Mvx.IoCProvider.IoCConstruct<SearchViewModel>();
            // The selection is cleared before the search view opens, so the previous item stays in
            // _leftMenuSelectedItemLast and choosing the same tab afterwards is not skipped as a
            // repeat.
            LeftMenuSelectedItem = null;

            var searchedElement = await _navigationService.Navigate<SearchInputModel, SearchedElement>(searchViewModel, new SearchInputModel
            {
                SearchedElementsGroups = searchedElementsGroups,
                Pattern = FilterText
            });

            NavigateToSearchedElement(searchedElement);
        }

        public async void StartSearching()
        {
            var searchViewModel = MvvmCross.Mvx.IoCProvider.IoCConstruct<SearchViewModel>();
            var searchedElement = await _navigationService.Navigate<SearchInputModel, SearchedElement>(searchViewModel, null);
            NavigateToSearchedElement(searchedElement);
        }

        public async void NavigateToSearchedElement(SearchedElement searchedElement)
        {
            if (searchedElement == null)
            {
                return;
            }
            // Search results are matched to left menu items by their view model instance.
            var searchedElementModel =
                _leftMenuItemModels.FirstOrDefault(m => m.Content == searchedElement.ViewModel);

            if (searchedElementModel != null)
            {
                LeftMenuSelectedItem = searchedElementModel;
                if (searchedElementModel.Content is IAddRemoveModel addRemove)
                {
                    addRemove.ChangeSelectedItem(searchedElement.SubViewModel);
                }

                SearchAssistant.SearchedElement = searchedElement;
                SearchAssistant.Search();
            }

            // A result inside a tabbed view selects the owning left menu item first, then its
            // inner tab. The sub item is picked after a 200 ms pause.
            if (searchedElement.ViewModel is ISearchResultTabViewModel smartTabModel)
            {
                searchedElementModel =
                    _leftMenuItemModels.FirstOrDefault(m => m.Content == smartTabModel.MainModel);

                LeftMenuSelectedItem = searchedElementModel;

                if (searchedElementModel.Content is ITabViewModel tabViewModel)
                {
                    tabViewModel.SelectedTab = smartTabModel.TabModel;

                    await Task.Run(() =>
                    {
                        Thread.Sleep(200);
                    });

                    if (smartTabModel.TabModel is IAddRemoveModel addRemove)
                    {
                        addRemove.ChangeSelectedItem(searchedElement.SubViewModel);
                    }
                }

                SearchAssistant.SearchedElement = searchedElement;
                SearchAssistant.Search();
            }
        }

        private void ChangeChannels(bool updateContext = false)
        {
            var prevSelection = LeftMenuSelectedItem;

            var connectionChannelsTab = _leftMenuTabs.SingleOrDefault(e => e.Type == MenuItemType.ConnectionChannels);

            // Without a connection channels tab there is nothing to rearrange, but listeners are
            // still told the menu may have changed.
            if (connectionChannelsTab == null)
            {
                _messenger.Publish(new LeftMenuItemsChangedMessage(this));
                return;
            }

            WindowHelper.ExecuteOnGuiThread(() =>
                {
                    // The queue is rebuilt without the channel tabs about to be removed, so a
                    // later flush never updates a channel view that is no longer in the menu.
                    _updateQueue = new Queue<IContextUpdater>(_updateQueue.Except(_connectionChannelsTabs.Select(c => c.Content as IContextUpdater)));

                    foreach (var tab in _connectionChannelsTabs)
                    {
                        ((IConnectionChannel)tab.Content).IsShown = false;
                        LeftMenuTabs.Remove(tab);
                    }
                }
            );

            // The insert position is right after the connection channels tab, so the shown
            // channels appear directly below it in priority order.
            var addIndex = LeftMenuTabs.IndexOf(connectionChannelsTab) + 1;
            var silentSwitching = false;

            var channelsToAdd = new SortedDictionary<int, MenuItemModel>();

            if (_context.CurrentContext.AuthorizationType != AuthorizationType.Installer && _selectedChannels != null)
            {
                foreach (var tab in _connectionChannelsTabs)
                {
                    var connectionChannelViewModel = (IConnectionChannel)tab.Content;
                    var channel = _selectedChannels.FirstOrDefault(e => e.Type == connectionChannelViewModel.ChannelType);
                    // Under SiaDc09, channel tabs that also belong to the Valnotec protocol list,
                    // such as SMS settings, stay out of the menu even when their channel is
                    // selected.
                    var sia = _context.ObservableDevice.ProtocolType == MonitoringStationProtocolType.SiaIpDc09 && _valnotecProtocolTabs.Contains(tab);

                    if (channel != null && !sia)
                    {
                        // Two selected channels can share a priority, but the sorted dictionary
                        // needs unique keys. A clash bumps the channel's own Priority up by one
                        // until it is free, so the stored channel is changed too. For example,
                        // priorities 1, 1, 2 become 1, 2, 3, and the tabs are inserted in that
                        // order.
                        while (channelsToAdd.ContainsKey(channel.Priority))
                        {
                            channel.Priority += 1;
                        }

                        channelsToAdd.Add(channel.Priority, tab);
                        connectionChannelViewModel.IsShown = true;
                    }
                    else
                    {
                        // When the open view belongs to a channel that is being hidden, the
                        // selection moves to the summary. The earlier selection is then not
                        // restored below.
                        if (_configurationService.CurrentViewModel == connectionChannelViewModel)
                        {
                            LeftMenuSelectedItem = _summaryMenuItem;
                            silentSwitching = true;
                        }
                    }
                }

                // Tabs are inserted in ascending priority from the saved position onward.
                WindowHelper.ExecuteOnGuiThread(() =>
                    {
                        foreach (var channel in channelsToAdd)
                        {
                            LeftMenuTabs.Insert(addIndex++, channel.Value);
                        }
                    }
                );
            }

            // Unless the selection was moved to the summary above, the earlier selection is set
            // again, because removing tabs from the list can clear it.
            if (!silentSwitching)
            {
                if (prevSelection is MenuItemModel modelPrevSelection)
                {
                    LeftMenuSelectedItem = modelPrevSelection;
                }
            }

            RaisePropertyChanged(() => LeftMenuTabs);

            _messenger.Publish(new LeftMenuItemsChangedMessage(this));

            if (updateContext)
            {
                // The connection channels view is refreshed with validation only when the caller
                // asks for it.
                if (_connectionChannelsViewModel is IContextUpdater updater)
                {
                    updater.UpdateContext(_context.CurrentContext, true);
                }
            }
        }

        private void PrepareRightMenu()
        {
            _newConfigurationViewModel = MvvmCross.Mvx.IoCProvider.IoCConstruct<NewConfigurationViewModel>();
            _startViewModel = new StartViewModel(this, _context);

            var connectionSettingsViewModel =
                (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IConnectionSettingsViewModel>();

            // The instance is registered so that later resolves of its type return this same view
            // model that the right menu shows.
            Mvx.IoCProvider.RegisterSingleton(connectionSettingsViewModel);

            var model = new List<MenuItemBaseModel>
            {
                new MenuNodeModel
                {
                    Text = Resource.Configuration.ToUpper(),
                    HiddenInStartView = true
                },
                new MenuItemModel
                {
                    Content = _newConfigurationViewModel,
                    IconName = "Plus",
                    Shortcut = "Ctrl+N",
                    HiddenInStartView = true
                },
                new MenuItemModel
                {
                    Content = (BaseViewModel)Mvx.IoCProvider.Resolve<IOpenConfigurationViewModel>(),
                    IconName = "FolderDownload",
                    Shortcut = "Ctrl+O",
                    HiddenInStartView = true
                },
                new MenuItemModel
                {
                    Content = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<ISaveConfigurationViewModel>(),
                    IconName = "FolderUpload",
                    Shortcut = "Ctrl+S",
                    HiddenInStartView = true,
                    DisabledInStartView = true
                },
                new MenuSeparatorModel
                {
                    HiddenInStartView = true
                },
                new MenuNodeModel
                {
                    Text = Resource.ControlPanel.ToUpper()
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<ControlPanelViewModel>(),
                    IconName = "Monitor",
                    Shortcut = "Ctrl+M"
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<ReadConfigurationViewModel>(),
                    IconName = "ArrowCollapseDown",
                    Shortcut = "Ctrl+R",
                    HiddenInStartView = true
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<WriteConfigurationDialogViewModel>(WriteConfigurationDialogType.Write),
                    IconName = "ArrowExpandUp",
                    Shortcut = "Ctrl+W",
                    HiddenInStartView = true,
                    DisabledInStartView = true
                },
                new MenuItemModel
                {
                    Content = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IEventsHistoryViewModel>(),
                    IconName = "IconHistoryWithoutShield",
                    Shortcut = "Ctrl+H"
                },
                new MenuItemModel
                {
                    Content = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IFirmwareUpdateViewModel>(),
                    IconName = "IconFirmwareWithoutShield",
                    Shortcut = "Ctrl+U"
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<RestoreDefaultsViewModel>(),
                    IconName = "Reload",
                    Shortcut = "Ctrl+D"
                },
                new MenuSeparatorModel(),
                new MenuItemModel
                {
                    Content = connectionSettingsViewModel,
                    IconName = "SwapVertical",
                    Shortcut = "Ctrl+Q"
                },
                new MenuItemModel
                {
                    Content = (BaseDialogViewModel)Mvx.IoCProvider.Resolve<IApplicationSettingsViewModel>(),
                    IconName = "Settings",
                    Shortcut = "Ctrl+P"
                },
                new MenuItemModel
                {
                    Content = Mvx.IoCProvider.IoCConstruct<InfoViewModel>(),
                    IconName = "HelpCircleOutline",
                    Shortcut = "Ctrl+I"
                }
            };

            RightMenuModelsDevice = model;
            // The start view menu keeps only the items not flagged HiddenInStartView.
            RightMenuModelsStart = RightMenuModelsDevice.Where(m => !m.HiddenInStartView).ToList();
            RightMenuTabs = RightMenuModelsDevice;
        }

        #endregion
    }
}
