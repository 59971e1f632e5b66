using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MvvmCross;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using NLog;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;

namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// Base of the application's view models. The parameterless constructor takes the messenger
    /// and the navigation service from the container, so subclasses need not pass them. Every
    /// subscription token added to _subscriptionTokens is disposed with the view model.
    /// </summary>
    public abstract class BaseViewModel : MvxViewModel, IDisposable
    {
        protected IMvxMessenger _messenger;
        private IMvxNavigationService _navigation;
        protected ICollection<MvxSubscriptionToken> _subscriptionTokens = new List<MvxSubscriptionToken>();
        protected Logger _logger;

        private string _title;
        private bool _disposed;

        public virtual string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// False shows the view model through the navigation service; true makes the caller run
        /// RenavigateAction instead.
        /// </summary>
        public virtual bool Renavigate => false;

        /// <summary>
        /// Taken from the container on first use when none was given: the platform builds some
        /// view models before App.Initialize registers the navigation service.
        /// </summary>
        protected IMvxNavigationService _navigationService
        {
            get => _navigation ??= Mvx.IoCProvider.Resolve<IMvxNavigationService>();
            set => _navigation = value;
        }

        protected BaseViewModel()
            : this(null, Mvx.IoCProvider.Resolve<IMvxMessenger>())
        {
        }

        protected BaseViewModel(IMvxNavigationService navigationService, IMvxMessenger messenger)
        {
            _navigationService = navigationService;
            _messenger = messenger;
            _logger = LogManager.GetLogger(GetType().FullName);
        }

        /// <summary>
        /// Runs before the view model is shown; false keeps the current view.
        /// </summary>
        public virtual Task<bool> BeforeNavigate()
        {
            return Task.FromResult(true);
        }

        /// <summary>
        /// Navigates to this view model again and returns the navigation result.
        /// </summary>
        public virtual async Task<object> RenavigateAction()
        {
            return await _navigationService.Navigate(this);
        }

        public virtual Task<object> RenavigateAction(object obj)
        {
            return RenavigateAction();
        }

        /// <summary>
        /// Closes this view model through the navigation service.
        /// </summary>
        public virtual async Task CloseCommand()
        {
            await _navigationService.Close(this);
        }

        /// <summary>
        /// Adds one element to the search results when its path contains searchText.
        /// </summary>
        public void AddSearchElement(string groupText, string elementText, SearchedElementsGroup searchElementsGroups, string searchText, string prefix = null, BaseViewModel subViewModel = null, object subListItem = null)
        {
            SearchAssistant.AddSearchElement(this, groupText, elementText, searchElementsGroups, searchText, prefix, subViewModel, subListItem);
        }

        /// <summary>
        /// Adds every visible item of the group whose path contains searchText.
        /// </summary>
        public void AddGroup(GroupListItemModel group, SearchedElementsGroup searchElementsGroups, string searchText, string prefix = null, BaseViewModel subViewModel = null)
        {
            SearchAssistant.AddGroup(this, group, searchElementsGroups, searchText, prefix, subViewModel);
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Disposes the held subscription tokens, which ends their messenger subscriptions. A
        /// second call does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (_disposed)
            {
                return;
            }

            if (disposing)
            {
                foreach (var token in _subscriptionTokens)
                {
                    token?.Dispose();
                }

                _subscriptionTokens.Clear();
            }

            _disposed = true;
        }
    }
}
