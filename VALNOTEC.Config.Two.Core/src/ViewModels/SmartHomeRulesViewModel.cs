using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Application.Core.DataContext;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.Messages.SmartHome;
using VALNOTEC.Config.Two.Core.ObservableDevice;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using VALNOTEC.Config.Two.Core.Utils;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class SmartHomeRulesViewModel : BaseViewModel, IAddRemoveModel, IListItemSelector, IContextUpdater, ISearchResultTabViewModel
    {
        ObservableCollection<SmartHomeRuleViewModel> _smartHomeRuleViewModels;
        public ObservableCollection<SmartHomeRuleViewModel> SmartHomeRuleViewModels
        {
            get => _smartHomeRuleViewModels;
            set => SetProperty(ref _smartHomeRuleViewModels, value);
        }

        int _selectedIndex;

        public int SelectedIndexRule
        {
            get => _selectedIndex;
            set
            {
                // SavedIndex follows every assignment, including -1.
                SavedIndex = value; 
                SetProperty(ref _selectedIndex, value);
            }
        }

        SmartHomeRuleViewModel _selectedRule;

        public SmartHomeRuleViewModel SelectedRule
        {
            get => _selectedRule;
            set => SetProperty(ref _selectedRule, value);
        }

        public override string Title => Resource.Rules.ToUpper();

        int _automationsCount => SmartHomeRuleViewModels.Count;

        public string HeaderText => $"{Resource.Rules} ({Resource.Automation} {_automationsCount}/{_context.CurrentContext.Counts.SmartHomeAvailableSectors})";

        public BaseViewModel MainModel { get; set; }
        public BaseViewModel TabModel => this;
        public bool AddedItem { get; set; }
        public bool RemovedItem { get; set; }
        public int SavedIndex { get; set; }
        public bool IsMultiList { get; set; }

        readonly IDataContext _context;

        public SmartHomeRulesViewModel(IDataContext context)
        {
            _context = context;

            // -1 means nothing is selected. ViewAppearing then picks the first rule if there is
            // one.
            SelectedIndexRule = -1;

            CreateObservableCollections();

            // Subscriptions
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<RemoveSmartHomeRuleMessage>(RemoveRule));
            _subscriptionTokens.Add(_messenger.Subscribe<AutomationCollectionChangedMessage>(RefreshContext));
            _subscriptionTokens.Add(_messenger.Subscribe<SmartRulesRemoveConnectedDevicesMessage>(RemoveConnectedDevices));
            _subscriptionTokens.Add(_messenger.Subscribe<SmartConfigurationRemoveMissingDevicesMessage>(RemoveMissingDevices));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));

        }

        void RemoveMissingDevices(SmartConfigurationRemoveMissingDevicesMessage message)
        {
            // Rebuild only when the missing-device cleanup actually changed some rules.
            if (message.ModifiedRules > 0)
            {
                Initialize(new NewConfigurationMessage(message.Sender));
            }
        }

        void RemoveConnectedDevices(SmartRulesRemoveConnectedDevicesMessage message)
        {
            var oldRules = _context.CpxObservableDevice.SmartHomeConfiguration.Rules;
            var rulesToRemove = new System.Collections.Generic.List<Application.Core.Jallanor.Domain.Rules.IJallanorRule>();

            foreach (var rule in oldRules)
            {
                // Because && short-circuits, int.Parse only runs on details that passed
                // IsOnlyDigits.
                var eventsToRemove = rule.Events.Where(ev =>
                    SmartRulesRemoveConnectedDevicesMessage.MatchingEventPrefixes.Any(pr => ev.Name.StartsWith(pr))
                    && ev.Detail.IsOnlyDigits()
                    && message.ConnectedZones.Contains(int.Parse(ev.Detail)));

                // With DisconnectOnly, only the matching events are stripped and the rule stays,
                // even if no events remain. Otherwise any match drops the whole rule.
                if (message.DisconnectOnly)
                {
                    rule.Events = rule.Events.Except(eventsToRemove).ToList();
                }
                else if (eventsToRemove.Any())
                {
                    rulesToRemove.Add(rule);
                }


            }

            // A new list replaces the configuration's rules, and Initialize then rebuilds every
            // view model from it.
            _context.CpxObservableDevice.SmartHomeConfiguration.Rules
                = oldRules.Except(rulesToRemove).ToList();

            Initialize(new NewConfigurationMessage(message.Sender));

        }

        void RefreshContext(AutomationCollectionChangedMessage message)
        {
            RaisePropertyChanged(() => HeaderText);
        }

        async void RemoveRule(RemoveSmartHomeRuleMessage message)
        {
            // SingleOrDefault gives null when no model matches and throws when more than one does.
            var ruleModel = SmartHomeRuleViewModels.SingleOrDefault(e => e.Equals(message.SmartHomeRuleViewModel));

            if (await RemoveRule(ruleModel))
            {
                // The sender's callback runs only after the user confirmed and the rule was
                // removed.
                message.RemovedAction();
            }
        }

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            if (viewModel is SmartHomeRuleViewModel ruleModel)
            {
                var ruleIndex = SmartHomeRuleViewModels.IndexOf(ruleModel);
                SelectedIndexRule = ruleIndex;
                SetContentCommand(viewModel);
            }
        }

        void Search(SearchMessage message)
        {
            var results = new SearchedElementsGroup{ Header = $"{Resource.SmartHome}: {Resource.Rules}"};
            foreach (var model in _smartHomeRuleViewModels)
            {
                model.Search(this, message, results);
            }

            message.SearchElementsGroups.Add(results);
        }

        void CreateObservableCollections()
        {
            SmartHomeRuleViewModels = new ObservableCollection<SmartHomeRuleViewModel>();
            SmartHomeRuleViewModels.CollectionChanged += SmartHomeRuleViewModels_CollectionChanged;
        }

        void SmartHomeRuleViewModels_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => SmartHomeRuleViewModels);
            RaisePropertyChanged(() => HeaderText);
            _messenger.Publish(new AutomationCollectionChangedMessage(this));
        }

        void Initialize(NewConfigurationMessage message)
        {
            // Without smart home support the current list is left as it is, not cleared.
            if (!_context.CurrentContext.Properties.Support.SmartHomeConfiguration)
            {
                return;
            }

            // The helper lists are emptied so that they describe only this rebuild.
            Clear();
	        SmartHomeHelper.RulesWithMissingDevices.Clear();
	        SmartHomeHelper.EmptyRules.Clear();

	        bool fromDevices;

	        // When the rebuild comes from a device screen, empty rules are not collected, so
	        // EmptyRules stays empty.
	        switch (message.Sender)
	        {
		        case SmartHomeDevicesViewModel _:
		        case ZonesAndDevicesViewModel _:
			        fromDevices = true;
			        break;
		        default:
			        fromDevices = false;
			        break;
	        }

	        foreach (var rule in _context.CpxObservableDevice.SmartHomeConfiguration.Rules)
            {
                var model = Mvx.IoCProvider.IoCConstruct<SmartHomeRuleViewModel>();
                // Rules that are not already observable are wrapped through the factory.
                model.Initialize(rule as SmartHomeRuleObservable ?? SmartHomeRuleFactory.Get(rule));

                SmartHomeRuleViewModels.Add(model);

		        if (fromDevices)
		        {
			        continue;
		        }

		        // A rule with no actions or no triggers is recorded as empty.
		        if (model.Actions.Count == 0 || model.Triggers.Count == 0)
		        {
			        SmartHomeHelper.EmptyRules.Add(rule);
		        }
	        }

	        ViewAppearing();
        }

	    public async Task RemoveEmptyRuleModels()
	    {
		    // RemoveRule changes Rules and the view model list, not EmptyRules, so this loop is
		    // not disturbed.
		    foreach (var rule in SmartHomeHelper.EmptyRules)
		    {
			    var ruleViewModel = SmartHomeRuleViewModels.FirstOrDefault(m => m.Rule.Equals(rule));
			    if (ruleViewModel!=null)
			    {
				    // No confirmation dialog is shown for each rule here.
				    await RemoveRule(ruleViewModel,false);
			    }
			    
		    }
	    }

	    protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);

            foreach (var viewModel in SmartHomeRuleViewModels)
            {
                viewModel.Dispose();
            }
        }

        public void Clear()
        {
            // The old models are disposed before a fresh collection with the handler attached
            // replaces them.
            foreach (var viewModel in SmartHomeRuleViewModels)
            {
                viewModel.Dispose();
            }

            CreateObservableCollections();
            SelectedIndexRule = -1;
            SelectedRule = null;
        }

        public override void ViewAppearing()
        {
            RemovedItem = true;

            if (SmartHomeRuleViewModels.Count > 0)
            {
                // Selection is restored only when rules exist. An existing SelectedRule is kept.
                if (SelectedIndexRule == -1)
                {
                    SelectedIndexRule = 0;
                }

                if (SelectedRule == null)
                {
                    SelectedRule = SmartHomeRuleViewModels[SelectedIndexRule];
                    SelectedRule?.ViewAppearing();
                }
            }
        }

        public void AddRuleCommand()
        {
            // The limit is inclusive. With 10 available sectors and 10 rules, the add is refused
            // and only a snack bar is shown.
            if (_automationsCount >= _context.CurrentContext.Counts.SmartHomeAvailableSectors)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(Resource.ElementsLimitOfThisTypeHasBeenReached)));
                return;
            }

            var model = Mvx.IoCProvider.IoCConstruct<SmartHomeRuleViewModel>();
            // The domain rule and its view model are added together so both lists keep the same
            // order.
            _context.CpxObservableDevice.SmartHomeConfiguration.Rules.Add(model.Rule);
            SmartHomeRuleViewModels.Add(model);

            // After the add, the collection is replaced with a copy so that SetProperty reports a
            // new instance. The handler sits on the old instance, so it is attached again and
            // called by hand with null args. The handler ignores its args, so null is accepted.
            SmartHomeRuleViewModels = new ObservableCollection<SmartHomeRuleViewModel>(SmartHomeRuleViewModels);
	        SmartHomeRuleViewModels.CollectionChanged += SmartHomeRuleViewModels_CollectionChanged;
			SmartHomeRuleViewModels_CollectionChanged(this, null);
            
            AddedItem = true;
            // Update Selected Item
            SelectedIndexRule = SmartHomeRuleViewModels.Count - 1;
        }

        public async Task RemoveElementsCommand(object elements)
        {
            // ToArray takes a snapshot before any removal. Items that are not rule view models
            // make Cast throw.
            var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<SmartHomeRuleViewModel>().ToArray();
            if (modelsCollection.Any())
            {
                var removeDialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                // One dialog covers the whole batch, and the rules are then removed without asking
                // again.
                var removeDialogResult = await _navigationService.Navigate<int, bool>(removeDialog, modelsCollection.Length);

                if (!removeDialogResult)
                {
                    return;
                }
                foreach (var ruleModel in modelsCollection)
                {
                    await RemoveRule(ruleModel, false);
                }
            }
        }

        async Task<bool> RemoveRule(SmartHomeRuleViewModel smartHomeRuleViewModel, bool showRemoveDialog = true)
        {
            if (showRemoveDialog)
            {
                var removeDialog = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                var removeDialogResult = await _navigationService.Navigate<int, bool>(removeDialog, 1);

                if (!removeDialogResult)
                {
                    return false;
                }
            }

            // The index is read before removal so that a neighbouring rule can be selected
            // afterwards.
            var deletedIndex = SmartHomeRuleViewModels.IndexOf(smartHomeRuleViewModel);

            _context.CpxObservableDevice.SmartHomeConfiguration.Rules.Remove(smartHomeRuleViewModel.Rule);
            SmartHomeRuleViewModels.Remove(smartHomeRuleViewModel);
            smartHomeRuleViewModel.Dispose();

            // Validate Is needed to select a new item
            if (SmartHomeRuleViewModels.Count > 0)
            {
                // Check if the element was the last one
                if (SmartHomeRuleViewModels.Count == deletedIndex)
                {
                    deletedIndex--;
                }

                SelectedIndexRule = deletedIndex;
            }
            else
            {
                SelectedIndexRule = -1;
                SelectedRule = null;
            }

            if (SelectedIndexRule >= 0)
            {
                SelectedRule = SmartHomeRuleViewModels.ElementAt(SelectedIndexRule);
            }
            return true;
        }

        public async void SetContentCommand(object items)
        {
            if (items == null)
            {
                return;
            }

            if (items is SmartHomeRuleViewModel model)
            {
                SelectedIndexRule = SmartHomeRuleViewModels.IndexOf(model);
                SelectedRule = model;
                model.ViewAppearing();
                await _navigationService.Navigate(model);
            }
            else
            {
                // Anything that is not a single model must be an IList. More than one item clears
                // the detail, and exactly one item is opened.
                var enumerable = ((System.Collections.IList)items).Cast<BaseViewModel>();
                if (enumerable.Any())
                {
                    if (enumerable.Count() > 1)
                    {
                        SelectedRule = null;
                    }
                    else
                    {
                        enumerable.ElementAt(0).ViewAppearing();
                        await _navigationService.Navigate(enumerable.ElementAt(0));
                    }
                }
                else
                {
                    SelectedRule = null;
                }
            }
        }

        public void SelectListItem(object item)
        {
            if (item is SmartHomeRuleViewModel model)
            {
                SetContentCommand(model);
            }
        }

        public void UpdateContext(Application.Core.Domain.Device.IDevice device, bool validates = true)
        {
            if (!(device is Application.Core.Domain.Device.CpxDevice.ICpxDevice deviceToUpdate))
            {
                return;
            }

            // Both rule lists are emptied before each model's UpdateContext runs, so they hold
            // only what the models write back.
            deviceToUpdate.SmartHomeConfiguration.Rules.Clear();
            _context.CpxObservableDevice.SmartHomeConfiguration.Rules.Clear();

            foreach (var model in _smartHomeRuleViewModels)
            {
                model.UpdateContext(device, validates);
            }

            _logger.Info($"{this} updated context");
        }
    }
}
