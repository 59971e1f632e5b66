/*
 * Base of the settings screens for one wireless device that belongs to at most one user (remote
 * controller, smart tag): a user combo pushes its choice into the device observable. Initialize
 * must run before the screen is used, because every property reads Device. ViewAppearing rebuilds
 * the user choices, since users can be added, removed or given the device on the users screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Users;
using Application.Core.Factories;
using Application.Core.Interfaces;
using Application.Core.Models;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public abstract class UserAssignableDeviceViewModel<TDevice>
        : BaseViewModel,
        IOrderedViewModel<uint>,
        IInitializableViewModel<TDevice>,
        IGroupedModel,
        ISearchViewModel,
        IContextUpdater
        where TDevice : UserAssignableDeviceObservable
    {
        /// <summary>
        /// The slot of a device is fixed once it is added, so the order never changes; the event
        /// is part of the ordered-list contract.
        /// </summary>
        public event Action Reorder;

        private readonly IDataContext _context;
        private readonly ComboBoxListItemModel _user;

        private GroupListItemModel _generalOptionsGroup;
        public GroupListItemModel GeneralOptionsGroup
        {
            get => _generalOptionsGroup;
            set => SetProperty(ref _generalOptionsGroup, value);
        }

        /// <summary>
        /// The device the screen edits.
        /// </summary>
        protected abstract TDevice Device { get; set; }

        /// <summary>
        /// Devices are listed by their slot.
        /// </summary>
        public uint OrderKey => Device.Id;

        /// <summary>
        /// Starts as the device's own group; the list replaces it with a copy that knows the other
        /// groups shown.
        /// </summary>
        public ModelGroup Group { get; set; }

        public override string Title => Device?.ToString() ?? string.Empty;

        protected UserAssignableDeviceViewModel(IDataContext context)
        {
            _context = context;

            _user = new ComboBoxListItemModel
            {
                Text = Resource.User
            };

            GeneralOptionsGroup = new GroupListItemModel
            {
                Text = Resource.Details,
                Items = new List<ListItemModel> { _user }
            };

            _user.ChangeStateAction = () =>
            {
                // The leading "unassigned" entry is a text, every other entry a user.
                Device.User = _user.SelectedItemObservable as IUser ?? UserFactory.GetUnassignedUser();
                RaisePropertyChanged(() => Title);
            };
        }

        public virtual void Initialize(TDevice device)
        {
            // A null device leaves the view model unchanged.
            if (device == null)
                return;

            Device = device;
            Group = device.Group;
            _user.Hint = device.WirelessDevice.ToString();

            UpdateUserList();
        }

        public override void ViewAppearing()
        {
            UpdateUserList();
        }

        private void UpdateUserList()
        {
            var items = new List<object> { Resource.UserUnassigned };
            items.AddRange(_context.ObservableDevice.Users.Where(u => u.Id != UserFactory.UnassignedUserId));

            // The handler is detached while the list is replaced, so clearing the old selection
            // does not unassign the device.
            var action = _user.ChangeStateAction;
            _user.ChangeStateAction = null;
            _user.ComboBoxItems = items;
            _user.SelectedItem = items.OfType<IUser>().FirstOrDefault(u => u.Id == Device.User?.Id) ?? items.First();
            _user.ChangeStateAction = action;
        }

        /// <summary>
        /// Searches the given groups, then the device's serial number.
        /// </summary>
        protected void SearchGroups(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup, params GroupListItemModel[] groups)
        {
            foreach (var group in groups)
            {
                SearchAssistant.AddGroup(sender, group, searchedElementGroup, message.SearchText, Title, this);
            }

            SearchAssistant.AddSearchElement(sender, Resource.Details,
                $"{Resource.SerialNumber}: {Device.WirelessDevice.SerialNumberReadable}", searchedElementGroup,
                message.SearchText, Title, this);
        }

        public virtual void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchGroups(sender, message, searchedElementGroup, GeneralOptionsGroup);
        }

        public void Remove()
        {
            // Only publishes the request; the view closes when the receiver runs the callback.
            _messenger.Publish(new RemoveDeviceMessage(this, this, async () =>
            {
                await CloseCommand();
            }));
        }

        public abstract void UpdateContext(IDevice device, bool validates = true);
    }
}
