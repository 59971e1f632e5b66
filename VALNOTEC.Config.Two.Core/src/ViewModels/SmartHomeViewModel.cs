using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Jallanor.Domain.Rules;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.SmartHome;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.Utils;
using VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.CpxViewModels.HardwareViewModels.SmartHomeViewModels;
using VALNOTEC.Config.Two.Core.ViewModels.LeftMenuViewModels.ConfigViewModels;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Screen with a devices tab and a rules tab. It forwards context updates to both and reports
    /// rules and scenes that reference devices which no longer exist.
    /// </summary>
    public class SmartHomeViewModel : BaseViewModel, ISmartHomeViewModel, IContextUpdater, ITabViewModel
    {
        private SmartHomeDevicesViewModel _smartHomeDevicesViewModel;
        private SmartHomeRulesViewModel _smartHomeRulesViewModel;
        private BaseViewModel _selectedTab;
        private readonly IDataContext _context;

        public SmartHomeDevicesViewModel SmartHomeDevicesViewModel
        {
            get => _smartHomeDevicesViewModel;
            set => SetProperty(ref _smartHomeDevicesViewModel, value);
        }

        public SmartHomeRulesViewModel SmartHomeRulesViewModel
        {
            get => _smartHomeRulesViewModel;
            set => SetProperty(ref _smartHomeRulesViewModel, value);
        }

        public BaseViewModel SelectedTab
        {
            get => _selectedTab;
            // The outgoing tab gets the current context before it is replaced, so its state is
            // written back before the switch. The new value must not be null, because
            // ViewAppearing is called on it unconditionally.
            set
            {
                (_selectedTab as IContextUpdater)?.UpdateContext(_context.CurrentContext);
                SetProperty(ref _selectedTab, value);
                // Both flags are computed from SelectedTab, so their change notifications have to
                // be raised by hand.
                RaisePropertyChanged(() => IsDevicesChecked);
                RaisePropertyChanged(() => IsRulesChecked);
                SelectedTab.ViewAppearing();
            }
        }

        /// <summary>
        /// Both flags are false while no tab is selected.
        /// </summary>
        public bool IsDevicesChecked => SelectedTab?.Equals(SmartHomeDevicesViewModel) == true;

        public bool IsRulesChecked => SelectedTab?.Equals(SmartHomeRulesViewModel) == true;

        public override string Title =>
            Application.Core.Resources.Resource.SmartHome;

        public IMvxAsyncCommand<bool> ShowInitialViewModelsCommand { get; }

        public SmartHomeViewModel(IDataContext context)
        {
            _context = context;
            InitializeViewModels();
            ShowInitialViewModelsCommand = new MvxAsyncCommand<bool>(ShowInitialViewModels);
            // A strong reference keeps the messenger from dropping this handler. The token is kept
            // in _subscriptionTokens.
            _subscriptionTokens.Add(_messenger.Subscribe<CheckMissingSmartHomeDevicesMessage>(CheckRuleSceneUnpaired, MvxReference.Strong));
        }

        /// <summary>
        /// Async void handler, so the publisher does not wait for these dialogs. The
        /// SmartHomeHelper collections are cleared only if every step completes.
        /// </summary>
        private async void CheckRuleSceneUnpaired(CheckMissingSmartHomeDevicesMessage message)
        {
            // Scenes alone can trigger this dialog, but only rules are listed and modified below.
            if (SmartHomeHelper.RulesWithMissingDevices.Count + SmartHomeHelper.ScenesWithMissingDevices.Count > 0)
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(Application.Core.Resources.Resource.RuleSceneDevicesNotFound);
                builder.AppendLine();

                foreach (var rule in SmartHomeHelper.RulesWithMissingDevices)
                {
                    builder.AppendLine(Application.Core.Resources.Resource.RuleSceneDevicesMissingTemplate
                        .Replace("{0}", Application.Core.Resources.Resource.Rule)
                        .Replace("{1}", rule.Key.Name));
                }

                // Flattens the missing device ids of all flagged rules. An id missing from several
                // rules appears several times.
                IEnumerable<int> missingDevices = SmartHomeHelper.RulesWithMissingDevices.Values.SelectMany(
                    (List<int> el) =>
                    {
                        return el;
                    });

                IList<int> missingNodes;
                // Searches every configured rule, not only the flagged ones, and returns the
                // missing node ids through missingNodes.
                List<IJallanorRule> rulesToModify = SmartHomeHelper.FindAllRulesWithMissingDevices(
                    _context.CpxObservableDevice.SmartHomeConfiguration.Rules, missingDevices, Enumerable.Empty<int>(), out missingNodes);

                SmartConfigurationRemoveMissingDevicesMessage messageToSend =
                    new SmartConfigurationRemoveMissingDevicesMessage(this, rulesToModify, missingNodes, _context, false);

                // The removal message is published only when nodes were found. Otherwise the
                // dialog shows just the list of rules.
                if (missingNodes.Any())
                {
                    _messenger.Publish(messageToSend);
                    // Fixed 100 ms pause after publishing, before the summary text is built.
                    await Task.Delay(100);
                    string text = Application.Core.Resources.Resource.SmartHomeDevicesReferencesRemovedFromRules
                        .Replace("{0}", $"{missingNodes.Count}")
                        .Replace("{1}", $"{rulesToModify.Count}")
                        .Replace("\\n", "\n");

                    builder.AppendLine();
                    builder.AppendLine(text);
                }

                await DialogAssistant.ShowInfoDialog(
                    _navigationService,
                    null,
                    builder.ToString(),
                    Application.Core.Resources.Resource.SmartHomeConfiguration);
            }

            if (SmartHomeHelper.EmptyRules.Count > 0)
            {
                // Empty rule models are removed, and the rules tab is then resynced with the
                // current context.
                await _smartHomeRulesViewModel.RemoveEmptyRuleModels();
                _smartHomeRulesViewModel.UpdateContext(_context.CurrentContext);

                string text = Application.Core.Resources.Resource.EmptySmartHomeRulesRemovedTemplate
                            .Replace("{0}", $"{SmartHomeHelper.EmptyRules.Count}")
                            .Replace("\\n", "\n");

                await DialogAssistant.ShowInfoDialog(
                    _navigationService,
                    null,
                    text,
                    Application.Core.Resources.Resource.SmartHomeConfiguration);
            }

            // Reset so the next check message starts from empty collections.
            SmartHomeHelper.EmptyRules.Clear();
            SmartHomeHelper.RulesWithMissingDevices.Clear();
            SmartHomeHelper.ScenesWithMissingDevices.Clear();
        }

        /// <summary>
        /// Each tab is created once through IoC and gets a back-reference to this screen.
        /// </summary>
        private void InitializeViewModels()
        {
            SmartHomeDevicesViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeDevicesViewModel>();
            SmartHomeRulesViewModel = Mvx.IoCProvider.IoCConstruct<SmartHomeRulesViewModel>();

            ((ISearchResultTabViewModel)SmartHomeDevicesViewModel).MainModel = this;
            ((ISearchResultTabViewModel)SmartHomeRulesViewModel).MainModel = this;
        }

        /// <summary>
        /// The devices tab is opened only when addDevices is true. Both navigations start together,
        /// so their completion order is not fixed.
        /// </summary>
        private async Task ShowInitialViewModels(bool addDevices)
        {
            List<Task> tasks = new List<Task>();

            if (addDevices)
            {
                tasks.Add(_navigationService.Navigate(_smartHomeDevicesViewModel));
            }

            tasks.Add(_navigationService.Navigate(_smartHomeRulesViewModel));

            await Task.WhenAll(tasks);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            SmartHomeDevicesViewModel.Dispose();
            SmartHomeRulesViewModel.Dispose();
            SelectedTab?.Dispose();
        }

        /// <summary>
        /// Async void, so callers cannot await the navigation.
        /// </summary>
        public async void SelectRulesCommand()
        {
            await _navigationService.Navigate(SmartHomeRulesViewModel);
        }

        public async void SelectDevicesCommand()
        {
            await _navigationService.Navigate(SmartHomeDevicesViewModel);
        }

        public void UpdateContext(IDevice device, bool validates = true)
        {
            _smartHomeDevicesViewModel.UpdateContext(device, validates);
            _smartHomeRulesViewModel.UpdateContext(device, validates);
        }
    }
}
