/*
 * Backs the screen for editing one panel user: the name and masked access code fields, a checkable
 * partition list, and the remote controls and smart tags connected to the user. Init must run once
 * User is set, so the code field gets its length from the panel. Every ViewAppearing rebuilds both
 * the partition list and the connected device list from the context's ObservableDevice. Checking a
 * partition writes both arm and disarm rights into User.Partitions and recomputes
 * User.PartitionInfo. Assigning or removing a device writes the user, or the unassigned user, into
 * the device together with a matching Resync value.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Application.Core.DataContext;
using Application.Core.Domain.Interfaces.Context;
using Application.Core.Domain.Users;
using Application.Core.MvvmApp.Messages;
using Application.Core.Interfaces;
using Application.Core.Utils;
using Application.Core.Extensions;
using Application.Core.MvvmApp.ViewModels;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using Application.Core.MvvmApp.Models.ListModels;
using System.ComponentModel;
using Application.Core.Services;
using Application.Core.JALLANOR;
using VALNOTEC.Config.Two.Core.Messages;
using Application.Core.MvvmApp.Models.MenuModels;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.Domain.RemoteController;
using Application.Core.Domain.WirelessDevices;
using Application.Core.Domain.SmartTag;
using Application.Core.Domain.Device;
using MvvmCross;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
	/// <summary>
	/// Base for user edit screens; subclasses can override Validates, RefreshPartitions and Search.
	/// </summary>
	public class UserBaseViewModel : BaseViewModel, IAddRemoveModel, ISearchViewModel, IPartitionHolderViewModel, IHasConnectedDevicesViewModel
    {
        GroupListItemModel _generalOptionsGroup;
        public GroupListItemModel GeneralOptionsGroup
        {
            get
            {
                return _generalOptionsGroup;
            }
            set
            {
                SetProperty(ref _generalOptionsGroup, value);
            }
        }
        GroupListItemModel _partitionsGroup;
        public GroupListItemModel PartitionsGroup
        {
            get
            {
                return _partitionsGroup;
            }
            set
            {
                SetProperty(ref _partitionsGroup, value);
            }
        }
        /// <summary>
        /// Replaced as a whole by UpdateConnectedDevicesDisplay, so any handler attached to an
        /// earlier instance stays on that discarded collection.
        /// </summary>
        ObservableCollection<object> _connectedDevicesViewModels;
        public ObservableCollection<object> ConnectedDevicesViewModels
        {
            get
            {
                return _connectedDevicesViewModels;
            }
            set
            {
                SetProperty(ref _connectedDevicesViewModels, value);
            }
        }
        protected readonly TextListItemModel _name;
        protected readonly PasswordTextListItemModel _code;
        /// <summary>
        /// Backing value for the selected row in the connected device list; RemoveDeviceCommand
        /// sets it to -1 when the list becomes empty.
        /// </summary>
        int _selectedIndexConnectedDevice;
        /// <summary>
        /// Gets or sets the index of the selected connected device.
        /// </summary>
        /// <value>The index of the selected connected device.</value>
        public int SelectedIndexConnectedDevice
        {
            get { return _selectedIndexConnectedDevice; }
            // Each assignment also copies the index into SavedIndex, so the two always match after
            // a set through this property.
            set
            {
                SavedIndex = value;
                SetProperty(ref _selectedIndexConnectedDevice, value);
            }
        }
        UserObservable _user;
        /// <summary>
        /// Always shows the user's DisplayName and ignores assignments, so User must be set before
        /// the title is read.
        /// </summary>
        public override string Title
        {
            get { return User.DisplayName; }
            set { }
        }
        public bool AddedItem { get; set; }
        public bool RemovedItem { get; set; }
        public int SavedIndex { get; set; }
        public bool IsMultiList { get; set; }

        public DeviceProperties DeviceProperties { get; protected set; }
        /// <summary>
        /// True when the panel supports either remote controllers or PelvivioKey; otherwise the
        /// connected device section has nothing to show.
        /// </summary>
        public bool DisplayConnectedDevices
        {
            get
            {
                return _context.CurrentContext.Properties.Support.RemoteController || _context.CurrentContext.Properties.Support.PelvivioKey;
            }
        }
        public UserObservable User
        {
            get
            {
                return _user;
            }
            set
            {
                SetProperty(ref _user, value);
            }
        }

        public bool IsAdmin
        {
            get { return User.Category == UserCategoryType.Administrator; }
        }
        /// <summary>
        /// The base screen always reports itself as valid; subclasses override this to add their
        /// own checks.
        /// </summary>
        public virtual bool Validates
        {
            get { return true; }
        }

        protected readonly IDataContext _context;
        protected readonly IMemoryMapService _memoryMapService;

        /// <summary>
        /// Starts at 7 and is replaced in Init by the panel's access code length when the panel
        /// supports configurable code lengths.
        /// </summary>
        protected int _maxCodeLength;
        protected bool _supportsCodeLength;
        /// <summary>
        /// Lazy queries stored by UpdateConnectedDevicesDisplay; they filter on User each time they
        /// are enumerated.
        /// </summary>
        IEnumerable<IRemoteController> _connectedRemotes;
        IEnumerable<ISmartTag> _connectedSmartTags;

        public UserBaseViewModel(IMemoryMapService memoryMapService, IDataContext context)
        {
            _generalOptionsGroup = new GroupListItemModel { Text = Application.Core.Resources.Resource.Details };
            _partitionsGroup = new GroupListItemModel { Text = Application.Core.Resources.Resource.Partitions };
            // The name field accepts at most 31 characters.
            _name = new TextListItemModel(31) { Text = Application.Core.Resources.Resource.Name };
            _maxCodeLength = 7;

            _memoryMapService = memoryMapService;
            _context = context;

            // The code field starts with a maximum of 7; Init and ViewAppearing later apply
            // _maxCodeLength.
            _code = new PasswordTextListItemModel(7, _messenger)
            {
                Hint = Application.Core.Resources.Resource.AccessCodeHint
            };
            _code.Text = Application.Core.Resources.Resource.AccessCode;
            // Every entered code goes through IsProperUserCode, which checks its format, its
            // length and that it does not clash with another user's code.
            _code.ValueRegexAction = IsProperUserCode;

            ConnectedDevicesViewModels = new ObservableCollection<object>();
            ConnectedDevicesViewModels.CollectionChanged += ConnectedDevicesViewModels_CollectionChanged;
        }

        /// <summary>
        /// Raises a change for the whole collection property, so bindings on the list refresh after
        /// any add or remove.
        /// </summary>
        void ConnectedDevicesViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => ConnectedDevicesViewModels);
        }

        public override void ViewAppearing()
        {
            // Hides the code again each time the screen appears and reapplies a maximum length
            // that UpdateCodeLength may have changed.
            _code.DisplayValue = false;
            _code.MaxLength = _maxCodeLength;
            RefreshPartitions();

            UpdateConnectedDevicesDisplay();
        }

        void UpdateConnectedDevicesDisplay()
        {
            // Clears the old collection before the new one is built, so its subscribers see the
            // removal.
            ConnectedDevicesViewModels.Clear();
            var observableDevice = _context.ObservableDevice;
            _connectedRemotes = observableDevice.RemoteControllers.Where(rc => object.Equals(rc.User, User));
            _connectedSmartTags = observableDevice.SmartTags.Where(rc => object.Equals(rc.User, User));
            // SortedList orders each kind by Id, and Add throws if two devices of one kind share
            // an Id. For example, remotes with Ids 3 and 1 are shown as 1 then 3, and all smart
            // tags come before any remote.
            var remoteDisplayViewModels = new SortedList<int, object>();
            var smartTagDisplayViewModels = new SortedList<int, object>();
            foreach (var rc in _connectedRemotes)
            {
                remoteDisplayViewModels.Add((int)rc.Id, rc);
            }
            foreach (var st in _connectedSmartTags)
            {
                smartTagDisplayViewModels.Add((int)st.Id, st);
            }
            var connectedDevicesDisplayModels = smartTagDisplayViewModels.Values.Concat(remoteDisplayViewModels.Values);

            ConnectedDevicesViewModels = new ObservableCollection<object>(connectedDevicesDisplayModels);

            // The new collection needs the handler attached again, because the setter above
            // replaced the instance the constructor subscribed to.
            ConnectedDevicesViewModels.CollectionChanged += ConnectedDevicesViewModels_CollectionChanged;

            UpdateConnectedDevicesGroups();
        }

        /// <summary>
        /// Gives every item a fresh ModelGroup that carries the list of distinct group ids now
        /// present. Every item must implement IGroupedModel, otherwise the cast yields null and the
        /// loop throws.
        /// </summary>
        void UpdateConnectedDevicesGroups()
        {
            var distinctIds = ConnectedDevicesViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId).Distinct();
            for (var i = 0; i < ConnectedDevicesViewModels.Count; i++)
            {
                var connectedDevice = ConnectedDevicesViewModels[i] as IGroupedModel;
                connectedDevice.Group = new Application.Core.Models.ModelGroup(connectedDevice.Group.GroupId, connectedDevice.Group.GroupTitle, distinctIds);
            }

        }

        /// <summary>
        /// Offers devices that belong to this user or to no one, smart tags first and then remotes,
        /// each ordered by wireless number. The picker's result fully replaces this user's device
        /// set.
        /// </summary>
        public async void AddDeviceCommand()
        {
            var unAssignedRemotes = _context.ObservableDevice.RemoteControllers.Where(rc => rc.User.Equals(User) || rc.User.Equals(Application.Core.Factories.UserFactory.GetUnassignedUser())).OrderBy(rc => rc.WirelessDevice.Number).Cast<object>();
            var unAssignedSmartTags = _context.ObservableDevice.SmartTags.Where(st => st.User.Equals(User) || st.User.Equals(Application.Core.Factories.UserFactory.GetUnassignedUser())).OrderBy(s => s.WirelessDevice.Number).Cast<object>();

            var allAvialableDevices = unAssignedSmartTags.Concat(unAssignedRemotes);
            // With no candidates a snackbar alert is published and no picker opens.
            if (!allAvialableDevices.Any())
            {
                _messenger.Publish(new SnackBarMessage(this, Application.Core.Factories.SnackBarMessageFactory.AlertMessage(Application.Core.Resources.Resource.NoDevicesToAdd)));
                return;
            }
            var viewModel = Mvx.IoCProvider.IoCConstruct<AddDeviceToUserViewModel>();
            viewModel.CallerUser = User;

            var selectedDevices = await _navigationService.Navigate<IEnumerable<object>, IEnumerable<object>>(viewModel, allAvialableDevices);
            // A null result means the picker closed without a selection, so no device is changed.
            if (selectedDevices == null)
            {
                return;
            }

            // Every candidate, including devices this user already had, is first reset to the
            // unassigned user. ToArray takes a snapshot, so the filter is not re-run while User
            // values change. A previously connected device left unselected in the picker therefore
            // ends up unassigned.
            foreach (var device in allAvialableDevices.ToArray())
            {
                var d = device as IUserAssignableWirelessDevice;
                if (d != null)
                {
                    d.User = UserObservable.GetUnassignedUser();
                    d.WirelessDevice.KeeloqCounter.Resync = (ushort)Application.Core.Factories.UserFactory.UnassignedUserId;
                }
            }

            foreach (var selectedDevice in selectedDevices)
            {
                // Each selected object and the matching device found by Id in the panel's list
                // both get this user and a Resync equal to the user Id cast to ushort. First
                // throws if no device in the list has that Id.
                var remote = selectedDevice as IRemoteController;
                if (remote != null)
                {
                    remote.User = User;
                    remote.WirelessDevice.KeeloqCounter.Resync = (ushort)User.Id;
                    var device = _context.ObservableDevice.RemoteControllers.First(rc => rc.Id == remote.Id);
                    device.User = User;
                    device.WirelessDevice.KeeloqCounter.Resync = (ushort)User.Id;
                }

                var smartTag = selectedDevice as ISmartTag;
                if (smartTag != null)
                {
                    smartTag.User = User;
                    smartTag.WirelessDevice.KeeloqCounter.Resync = (ushort)User.Id;
                    var device = _context.ObservableDevice.SmartTags.First(st => st.Id == smartTag.Id);
                    device.User = User;
                    device.WirelessDevice.KeeloqCounter.Resync = (ushort)User.Id;
                }

            }
            UpdateConnectedDevicesDisplay();
        }

        /// <summary>
        /// elements must be an IEnumerable of list items. The group ids in use are captured before
        /// removal so they can be compared afterwards.
        /// </summary>
        public async void RemoveDevicesCommand(object elements)
        {
            var modelsCollection = ((System.Collections.IEnumerable)elements).Cast<object>().ToArray();
            var previousUsedGroupIds = ConnectedDevicesViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId)
                                 .Distinct().ToArray();
            if (modelsCollection.Length != 0)
            {
                var viewModel = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                // A confirmation dialog is shown with the number of selected items, and declining
                // it leaves every device unchanged.
                if (!await _navigationService.Navigate<int, bool>(viewModel, modelsCollection.Length))
                {
                    return;
                }

                RemoveDevices(modelsCollection);

            }

            var usedGroupIds = ConnectedDevicesViewModels.Cast<IGroupedModel>().Select(d => d.Group.GroupId)
                     .Distinct().ToArray();
            // DifferenceWith compares the group ids used before and after removal; when it reports
            // a difference, the groups-changed hook is called.
            if (previousUsedGroupIds.DifferenceWith(usedGroupIds).Any())
            {
                ConnectedDevicesGroupsChanged();
            }


        }

        public void RemoveDevices(object[] modelsCollection)
        {
            foreach (var device in modelsCollection)
            {
                RemoveDeviceCommand(device);
            }
        }

        public void RemoveDeviceCommand(object deviceViewModelObject)
        {
            // Only UserAssignableDeviceObservable items can be unassigned; anything else is
            // ignored.
            var viewModel = deviceViewModelObject as UserAssignableDeviceObservable;
            if (viewModel == null)
            {
                return;
            }
            // The index is read before removal, so the selection can stay at the same position.
            // For example, removing index 2 from three items leaves Count 2, which equals the
            // saved index, so the selection moves back to 1.
            var savedIndex = ConnectedDevicesViewModels.IndexOf(viewModel);

            // The device goes back to the unassigned user with the unassigned Resync value, even
            // if it was not in the displayed list. In that case IndexOf gave -1, Remove does
            // nothing, and the selection becomes -1.
            viewModel.User = Application.Core.Factories.UserFactory.GetUnassignedUser();
            viewModel.WirelessDevice.KeeloqCounter.Resync = (ushort)Application.Core.Factories.UserFactory.UnassignedUserId;
            ConnectedDevicesViewModels.Remove(viewModel);
            RemovedItem = true;
            if (ConnectedDevicesViewModels.Count > 0)
            {
                if (ConnectedDevicesViewModels.Count == savedIndex)
                {
                    savedIndex--;
                }
                SelectedIndexConnectedDevice = savedIndex;
            }
            else
            {
                SelectedIndexConnectedDevice = -1;
            }

        }

        /// <summary>
        /// Must be called after User is set, because UpdateCodeLength reads and rewrites User.Code.
        /// It also stores this screen in the code field's ExtraData.
        /// </summary>
        protected void Init()
        {
            _supportsCodeLength = _context.CurrentContext.Properties.Support.AccessCodeLength;
            _maxCodeLength = _supportsCodeLength ? _context.ObservableDevice.AccessCodeLength : 7;
            _code.MaxLength = _maxCodeLength;
            _code.ExtraData = this;

            UpdateCodeLength(_maxCodeLength);
        }

        /// <summary>
        /// Has an effect only when the panel supports configurable code lengths. The user's code is
        /// then rebuilt by GetUpdatedCode for the new length and pushed into the code field.
        /// </summary>
        public void UpdateCodeLength(int newCodeLength)
        {
            if (_supportsCodeLength)
            {
                User.Code = User.GetUpdatedCode(newCodeLength);
                _code.Value = User.Code;
                _maxCodeLength = newCodeLength;
            }
        }

        protected void UpdatePartitionDisplay()
        {
            User.PartitionInfo = Utils.PartitionHelper.CreatePartitionInfo(PartitionsGroup.Items.Cast<CheckableListItemModel>().ToList()); 
        }

        public void ChangeSelectedItem(BaseViewModel viewModel)
        {

        }

        bool IsProperUserCode(string code)
        {
            // Rejects text that Functions.IsCodeText refuses. When code length is configurable,
            // the length must also match the panel's length exactly; a shorter code fails too.
            if (!Functions.IsCodeText(code) || (_context.CurrentContext.Properties.Support.AccessCodeLength &&
                _context.ObservableDevice.AccessCodeLength != code.Length))
            {
                _code.ErrorMessage = Application.Core.Resources.Resource.TextBoxValidationError;

                return false;
            }

            // The code is compared against every other user's code with Functions.IsAvialableCode;
            // the user being edited is skipped by Id, so keeping the same code passes.
            var result = _context.ObservableDevice.Users.Where(u => u.Id != User.Id).Select(u => u.Code).All(c => Functions.IsAvialableCode(code, c));

            // This message is assigned whatever the outcome, just before the result is returned.
            _code.ErrorMessage = Application.Core.Resources.Resource.CodeAlreadyUsed;

            return result;
        }

        /// <summary>
        /// Brings the partition list in line with the panel's current partitions and the user's
        /// rights. For example, with panel partitions 1, 2 and 3 and list items 2 and 4, item 4's
        /// right is zeroed and the item is dropped, items 1 and 3 are added, and the list ends up
        /// ordered 1, 2, 3.
        /// </summary>
        protected virtual void RefreshPartitions()
        {
            foreach (var partitionItem in PartitionsGroup.Items)
            {
                // The user keeps an entry for a partition that no longer exists on the panel, but
                // its rights are set to 0.
                if (_context.ObservableDevice.Partitions.Count(e => e.Id == partitionItem.Id) == 0)
                {
                    User.Partitions[partitionItem.Id] = 0;
                }

            }

            PartitionsGroup.Items = PartitionsGroup.Items.Cast<CheckableListItemModel>().Where(e => _context.ObservableDevice.Partitions.Count(x => x.Id == e.Id) > 0).Select(e => new MovableCheckableListItemModel
            {
                Checked = User.Partitions.ContainsKey((int)_context.ObservableDevice.Partitions.Single(x => x.Id == e.Id).Id) ? User.Partitions[(int)_context.ObservableDevice.Partitions.Single(x => x.Id == e.Id).Id] > 0 : User.Category == UserCategoryType.Administrator,
                Id = e.Id,
                IsVisible = e.IsVisible,
                Text = _context.ObservableDevice.Partitions.Single(x => x.Id == e.Id).DisplayName,
                ExtraData = _context.ObservableDevice.Partitions.Single(x => x.Id == e.Id)

            }).Cast<ListItemModel>().ToList();

            foreach (var partition in _context.ObservableDevice.Partitions)
            {
                if (PartitionsGroup.Items.Count(x => x.Id == partition.Id) <= 0)
                {
                    PartitionsGroup.Items.Add(new MovableCheckableListItemModel
                    {
                        IsVisible = true,
                        Text = partition.DisplayName,
                        Id = (int)partition.Id,
                        Checked = User.Partitions.ContainsKey((int)partition.Id) ? User.Partitions[(int)partition.Id] > 0 : User.Category == UserCategoryType.Administrator,
                        ExtraData = partition
                    });
                }
            }
            PartitionsGroup.Items = PartitionsGroup.Items.OrderBy(e => e.Id).ToList();

            // The state-change action is reattached after every rebuild, because the items above
            // are new objects.
            foreach (var item in PartitionsGroup.Items)
            {
                var checkableListItem = item as CheckableListItemModel;
                if (checkableListItem != null)
                {
                    item.ChangeStateAction = () => SetPartition(checkableListItem);
                }
            }

            UpdatePartitionDisplay();
        }

        /// <summary>
        /// One checkbox drives both arm and disarm access for the partition. A missing entry is
        /// created with value 0 first, so the setters have a key to update.
        /// </summary>
        void SetPartition(CheckableListItemModel partitionItem)
        {
            if (!User.Partitions.ContainsKey((short)partitionItem.Id))
            {
                User.Partitions[partitionItem.Id] = 0;
            }

            User.SetPartitionArmAccess((short)partitionItem.Id, partitionItem.Checked);
            User.SetPartitionDisarmAccess((short)partitionItem.Id, partitionItem.Checked);

            UpdatePartitionDisplay();
        }

        /// <summary>
        /// Adds the general and partition groups to the search results, labelled with the user's
        /// display name.
        /// </summary>
        public virtual void Search(BaseViewModel sender, SearchMessage message, SearchedElementsGroup searchedElementGroup)
        {
            SearchAssistant.AddGroup(sender, _generalOptionsGroup, searchedElementGroup, message.SearchText, User.DisplayName, this);
            SearchAssistant.AddGroup(sender, _partitionsGroup, searchedElementGroup, message.SearchText, User.DisplayName, this);

        }

        /// <summary>
        /// A null selection is ignored. Otherwise the left menu is told to open the chosen device.
        /// </summary>
        public void NavigateConnectedDeviceCommand(object element)
        {
            if (element == null)
            {
                return;
            }
            _messenger.Publish(new LeftMenuSelectMessage(this, MenuItemType.Devices, element));
        }

        /// <summary>
        /// A null selection is ignored. Otherwise the left menu is told to open the chosen
        /// partition.
        /// </summary>
        public void NavigateConnectedPartitionCommand(object element)
        {
            if (element == null)
            {
                return;
            }
            _messenger.Publish(new LeftMenuSelectMessage(this, MenuItemType.Partitions, element));
        }

        public void ConnectedDevicesGroupsChanged()
        {
        }
    }
}
