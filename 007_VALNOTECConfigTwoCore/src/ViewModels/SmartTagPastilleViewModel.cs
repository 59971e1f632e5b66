/*
 * Drives the settings screen for one smart tag (pastille) bound to a SmartTagObservable: a user
 * combo pushes its choice into the observable. Initialize must run before the screen is used,
 * because every property reads SmartTag. ViewAppearing rebuilds the user choices, since users can
 * be added, removed or given the tag on the users screen. UpdateContext stores the tag's user in
 * the resync counter of its radio device, where the panel keeps it, and adds the finished tag to
 * the device.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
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
    public class SmartTagPastilleViewModel
        : BaseViewModel,
        IOrderedViewModel<uint>,
        IInitializableViewModel<SmartTagObservable>,
        IGroupedModel,
        ISearchViewModel,
        IContextUpdater
    {
        /// <summary>
        /// The slot of a tag is fixed once it is added, so the order never changes; the event is
        /// part of the ordered-list contract.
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

        private SmartTagObservable _smartTag;
        public SmartTagObservable SmartTag
        {
            get => _smartTag;
            set => SetProperty(ref _smartTag, value);
        }

        /// <summary>
        /// Tags are listed by their slot.
        /// </summary>
        public uint OrderKey => SmartTag.Id;

        /// <summary>
        /// Starts as the tag's own group; the list replaces it with a copy that knows the other
        /// groups shown.
        /// </summary>
        public ModelGroup Group { get; set; }

        public override string Title => SmartTag?.ToString() ?? string.Empty;

        public SmartTagPastilleViewModel(IDataContext context)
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
                SmartTag.User = _user.SelectedItemObservable as IUser ?? UserFactory.GetUnassignedUser();
                RaisePropertyChanged(() => Title);
            };
        }

        public void Initialize(SmartTagObservable smartTag)
        {
            // A null tag leaves the view model unchanged.
            if (smartTag == null)
                return;

            SmartTag = smartTag;
            Group = smartTag.Group;
            _user.Hint = smartTag.WirelessDevice.ToString();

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
            // does not unassign the tag.
            var action = _user.ChangeStateAction;
            _user.ChangeStateAction = null;
            _user.ComboBoxItems = items;
            _user.SelectedItem = items.OfType<IUser>().FirstOrDefault(u => u.Id == SmartTag.User?.Id) ?? items.First();
            _user.ChangeStateAction = action;
        }

        public void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, GeneralOptionsGroup, searchedElementGroup, message.SearchText, Title, this);

            SearchAssistant.AddSearchElement(sender, Resource.Details,
                $"{Resource.SerialNumber}: {SmartTag.WirelessDevice.SerialNumberReadable}", searchedElementGroup,
                message.SearchText, Title, this);
        }

        public void Remove()
        {
            // Only publishes the request; the view closes when the receiver runs the callback.
            _messenger.Publish(new RemoveDeviceMessage(this, this, async () =>
            {
                await CloseCommand();
            }));
        }

        /// <summary>
        /// Non-CPX devices are skipped. The panel keeps a tag's user in the resync counter of its
        /// radio device; an unassigned tag stores the unassigned user id.
        /// </summary>
        public void UpdateContext(IDevice device, bool validates = true)
        {
            if (!(device is ICpxDevice cpxDevice))
                return;

            if (SmartTag.WirelessDevice?.KeeloqCounter != null)
            {
                SmartTag.WirelessDevice.KeeloqCounter.Resync = SmartTag.User?.Id ?? UserFactory.UnassignedUserId;
            }

            cpxDevice.SmartTags.Add(SmartTagFactory.GetSmartTag(SmartTag));
        }
    }
}
