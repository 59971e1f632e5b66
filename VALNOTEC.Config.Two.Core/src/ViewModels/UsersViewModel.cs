/*
 * Keeps the loaded device's users as two observable lists and keeps selection, adding, removing
 * and code-length changes in step with the device user list held by the data context. The first
 * list holds the one administrator view model and the second holds the ordinary user view models.
 * A new configuration message rebuilds both lists from the active device users. The add and remove
 * commands change the view models and the device list together. Other view models reach this one
 * through messenger messages for search, user removal and code length changes. UpdateContext later
 * copies the edited users into a device configuration, slot by slot by id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Application.Core.Assist;
using Application.Core.DataContext;
using Application.Core.Domain.Connection;
using Application.Core.Domain.Device;
using Application.Core.Domain.Device.CpxDevice;
using Application.Core.Domain.MemoryMap.CustomParams;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.MemoryMap.Params.ParamTypes;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using Application.Core.Domain.Users;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Utils;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.MvvmApp.ViewModels.ViewOperations;
using Application.Core.Resources;
using Application.Core.Services;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;
using MvvmCross;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class UsersViewModel : BaseViewModel, IAddRemoveModel, IContextUpdater, IPartitionSynchronizer
    {
        private bool _isInstallerMode;
        private BaseViewModel _selectedUser;
        /// <summary>
        /// Through the setters only one of the two selection indexes is ever non-negative; -1 means
        /// nothing is selected in that list.
        /// </summary>
        private int _selectedIndexUser;
        private int _selectedIndexAdmin;
        
        private ObservableCollection<AdminViewModel> _adminViewModels;
        private ObservableCollection<UserViewModel> _userViewModels;
    
        private readonly IDataContext _context;
        private readonly IUserService _userService;
        private readonly IMemoryMapService _memoryMapService;
        private readonly IAppConfigurationService _appConfigurationService;
    
        public bool IsMultiList { get; set; } = true;
        
            
        public bool IsInstallerMode 
        {
            get
            {
                return _isInstallerMode;
            }
            set
            {
                SetProperty(ref _isInstallerMode, value);
            }
        }
    
        public BaseViewModel SelectedUser
        {
            get => _selectedUser;
            set => SetProperty(ref _selectedUser, value);
        }
    
        /// <summary>
        /// Also records the value in SavedIndex, even -1. A non-negative value clears the admin
        /// selection. Setting the admin index to -1 does not call back here, so there is no loop.
        /// </summary>
        public int SelectedIndexUser
        {
            get => _selectedIndexUser;
            set
            {
                SavedIndex = value;
                if(value >= 0)
                {
                    SelectedIndexAdmin = -1;
                }
                SetProperty(ref _selectedIndexUser, value);
            }
        }
    
        /// <summary>
        /// A non-negative value clears the user selection by passing -1 through SelectedIndexUser,
        /// which also sets SavedIndex to -1.
        /// </summary>
        public int SelectedIndexAdmin
        {
            get => _selectedIndexAdmin;
            set
            {
                if(value >= 0)
                {
                    SelectedIndexUser = -1;
                }
                SetProperty(ref _selectedIndexAdmin, value);
            }
        }
    
        public ObservableCollection<AdminViewModel> AdminViewModels 
        {
            get
            {
                return _adminViewModels;
            }
            set
            {
                SetProperty(ref _adminViewModels, value);
            }
        }
        public ObservableCollection<UserViewModel> UserViewModels 
        {
            get
            {
                return _userViewModels;
            }
            set
            {
                SetProperty(ref _userViewModels, value);
            }
        }
        /// <summary>
        /// Lists the administrator first, then the ordinary users. It is evaluated afresh on each
        /// use, so it follows the current collections, including one that AddUser has replaced.
        /// </summary>
        private IEnumerable<UserBaseViewModel> _allUsers => AdminViewModels.Cast<UserBaseViewModel>().Concat(UserViewModels);
    
        public bool AddedItem { get; set; }
        public bool RemovedItem { get; set; }    
    
        public int SavedIndex { get; set; }
    
        /// <summary>
        /// Shows ordinary users against the slots left after the administrator. With 32 device user
        /// slots, one administrator and 5 users, it reads the Users text, two spaces, then 5/31. It
        /// is raised again whenever the user collection changes.
        /// </summary>
        public string UsersHeaderText
        {
            get { return $"{Resource.Users}  {UserViewModels.Count}/{_context.ObservableDevice.Counts.Users - AdminViewModels.Count}";}
        }
    
        public UsersViewModel(IUserService userService, 
            IMemoryMapService memoryMapService, 
            IDataContext context,
            IAppConfigurationService appConfigurationService) 
        {
            _context = context;
            _userService = userService;
            _memoryMapService = memoryMapService;
            _appConfigurationService = appConfigurationService;
            // Both selections start empty. They are set on the fields, so the setters'
            // cross-clearing and SavedIndex are skipped.
            _selectedIndexAdmin = -1;
            _selectedIndexUser = -1;
            Title = Resource.Users;
            // The admin collection is made once and only cleared later. The user collection is
            // recreated by CreateObservableCollections, which also hooks its change handler.
            AdminViewModels = new ObservableCollection<AdminViewModel>();
            CreateObservableCollections();
            // Tokens go into the base class list. The lists stay empty until a
            // NewConfigurationMessage arrives.
            _subscriptionTokens.Add(_messenger.Subscribe<NewConfigurationMessage>(Initialize));
            _subscriptionTokens.Add(_messenger.Subscribe<SearchMessage>(Search));
            _subscriptionTokens.Add(_messenger.Subscribe<RemoveUserMessage>(RemoveUser));
            _subscriptionTokens.Add(_messenger.Subscribe<AccessCodeLengthChangedMessage>(AccessCodeLengthChanged));
        }
    
        /// <summary>
        /// Growing the length always applies the new length to every admin and user code. Shrinking
        /// first trims every code to the new length and checks each against all the others. A
        /// single clash undoes the change on the device and in the config, shows an error and
        /// leaves the codes untouched.
        /// </summary>
        private async void AccessCodeLengthChanged(AccessCodeLengthChangedMessage message)
        {
            if(message.OldLength == message.NewLength)
            {
                return;
            }
            var allUsers = AdminViewModels.OfType<UserBaseViewModel>().Concat(UserViewModels);
            bool change = false;
            if(message.NewLength < message.OldLength)
            {
                // if shortened, check if is possible for every user
                var codes = allUsers.Select(vm => vm.User.GetUpdatedCode(message.NewLength)).ToList();
                for(int i = 0; i < codes.Count; i++)
                {
                    var code = codes[i];
                    // Only the same position is skipped, not equal values. So any two users whose
                    // trimmed codes fail IsAvialableCode against each other stop the change.
                    var repeated = codes.Where((s, si) => si != i).Any(c => !code.IsAvialableCode(c));
                    change = !repeated;
                    if (repeated)
                    {
                        // Restores the old length on the device, and in the stored config only
                        // when the device supports a code length setting.
                        _context.ObservableDevice.AccessCodeLength = message.OldLength;
                        if(_context.CurrentContext.Properties.Support.AccessCodeLength)
                        {
                            _memoryMapService.SetParam<CpxUserCodeLength>(_context.CurrentContext.Config, (byte)_context.ObservableDevice.AccessCodeLength);
                        }
                        var p = Mvx.IoCProvider.IoCConstruct<InfoDialogViewModel>();
                        p.Title = Resource.Error;
                        p.InfoMessage = Resource.UserAccessCodeCannotBeShortened;
                        p.IsError = true;
                        await _navigationService.Navigate(p);
                        // Republishes with both lengths equal to the old one so other listeners go
                        // back to it. This handler ignores that message through the equal-length
                        // check at the top.
                        _messenger.Publish(new AccessCodeLengthChangedMessage(this) 
                            { NewLength = message.OldLength, OldLength = message.OldLength });
                        return;
                    }
                }
                change = true;
            }
            else if(message.NewLength > message.OldLength)
            {
                change = true;
            }
            if (change)
            {
                // allUsers is lazy, so this walks the current admin and user collections.
                foreach (var vm in allUsers)
                {
                    vm.UpdateCodeLength(message.NewLength);
                }
            }
        }
    
        /// <summary>
        /// Finds the sender's view model by User equality. The callback runs only when the user
        /// confirmed and the removal went through.
        /// </summary>
        private async void RemoveUser(RemoveUserMessage message)
        {
            var user = UserViewModels.SingleOrDefault(e => e.User.Equals(message.User));
            if(await RemoveCommand(user, true))
            {
                message.RemovedAction.Invoke();
            }
        }
        /// <summary>
        /// Selects the view model in its own list, and the index setters clear the other list. A
        /// view model missing from its list gives IndexOf -1, which just clears that list's
        /// selection.
        /// </summary>
        public void ChangeSelectedItem(BaseViewModel viewModel)
        {
            switch (viewModel)
            {
                case AdminViewModel _:
                    var adminIndex = _adminViewModels.IndexOf(viewModel as AdminViewModel);
                    SelectedIndexAdmin = adminIndex;
                    break;
                case UserViewModel _:
                    var userIndex = _userViewModels.IndexOf(viewModel as UserViewModel);
                    SelectedIndexUser = userIndex;
                    break;
            }
        }
        /// <summary>
        /// Adds one result group headed with the page title and filled by each admin and user view
        /// model, but only when an admin code is stored. Otherwise users stay out of search
        /// results.
        /// </summary>
        private void Search(SearchMessage message)
        {
            if (_appConfigurationService.GetAdminCode() != null)
            {
                var resGroup = new SearchedElementsGroup { Header = Title };
                foreach (UserBaseViewModel user in _allUsers)
                {
                    user.Search(this, message, resGroup);
                }
                message.SearchElementsGroups.Add(resGroup);
            }
        }
    
        private void CreateObservableCollections()
        {
            UserViewModels = new ObservableCollection<UserViewModel>();
            UserViewModels.CollectionChanged += UserViewModels_CollectionChanged;
        }
    
        /// <summary>
        /// e may be null, because AddUser calls this directly after reordering.
        /// </summary>
        private void UserViewModels_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            RaisePropertyChanged(() => UserViewModels);
            RaisePropertyChanged(() => UsersHeaderText);
        }
    
        /// <summary>
        /// RemovedItem is set on every appearance. When no user is selected, the admin row is
        /// selected and shown. Then every user view model gets ViewAppearing.
        /// </summary>
        public override void ViewAppearing()
        {
            RemovedItem = true;
            if (AdminViewModels.Count > 0 && SelectedIndexUser == -1)
            {
                SelectedIndexAdmin = 0;
                SelectedUser = AdminViewModels[0];
                SelectedUser?.ViewAppearing();
            }
            foreach (UserBaseViewModel vm in _allUsers)
            {
                vm.ViewAppearing();
            }
        }
        
        /// <summary>
        /// Leaving the page needs the administrator code. The administrator is the first device
        /// user of category Administrator, else the default administrator the page shows.
        /// </summary>
        public override async Task<bool> BeforeNavigate()
        {
            var admin = _context.ObservableDevice.Users.FirstOrDefault(user => user.Category == UserCategoryType.Administrator) ?? AdminViewModels.FirstOrDefault()?.User;
            return await CheckCode(admin);
        }
    
        /// <summary>
        /// Makes a user at the first free index from the user service, passing the existing codes
        /// and the current code length to the factory. It grants arm and disarm access only on
        /// default partitions, then adds the user to both the view list and the device. A
        /// MissingFieldException is shown as an alert snackbar and nothing is added.
        /// </summary>
        public void AddUserCommand()
        {
            try
            {
                byte newIndex = _userService.GetFirstIndex();
                var user = UserFactory.GetUser(newIndex, _context.ObservableDevice.Users.Select(u => u.Code),
                    _context.ObservableDevice.AccessCodeLength);
                var parts = _context.ObservableDevice.Partitions;
                var observable = new UserObservable(user, parts.Count, _context.ObservableDevice.Support.A1D8UserIds);
                for (int i = 0; i < parts.Count; i++)
                {
                    var partitionId = parts[i].Id;
                    observable.SetPartitionArmAccess(partitionId, parts[i].IsDefault);
                    observable.SetPartitionDisarmAccess(partitionId, parts[i].IsDefault);
                }
                AddUser(observable, true);
                AddedItem = true;
                SelectedIndexUser = newIndex - 1;
                SelectedIndexAdmin = -1;
            }
            catch (MissingFieldException e)
            {
                _messenger.Publish(new SnackBarMessage(this, SnackBarMessageFactory.AlertMessage(e.Message)));
            }
        }
    
    #region Implementation ModifyCollectionViewModel<>
    
        /// <summary>
        /// Child view models are disposed after the base class. User view models dropped by Clear
        /// were already disposed there.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            foreach (UserBaseViewModel vm in _allUsers)
            {
                vm.Dispose();
            }
        }
    
        /// <summary>
        /// Accepts either one view model or a list from a multi-select control. A single item gets
        /// ViewAppearing and is navigated to. Several items clear SelectedUser without opening any.
        /// An empty list clears SelectedUser only when neither list has a selection.
        /// </summary>
        public async void SetContentCommand(object userViewModels)
        {
            if(userViewModels == null)
            {
                return;
            }
            if (userViewModels is BaseViewModel model)
            {
                model.ViewAppearing();
                await _navigationService.Navigate(model);
            }
            else 
            { 
                var collection = ((IList)userViewModels).Cast<BaseViewModel>();
                if (collection.Any())
                {
                    if(collection.Count() > 1)
                    {
                        SelectedUser = null;
                    }
                    else
                    {
                        collection.ElementAt(0).ViewAppearing();
                        await _navigationService.Navigate(collection.ElementAt(0));
                    }
                }
                else if (SelectedIndexAdmin == -1 && SelectedIndexUser == -1)
                {
                    SelectedUser = null;
                }
            }
        }
    
        /// <summary>
        /// Removes one user from the view list and the device list after an optional one-item
        /// confirmation, then moves the selection. The selection keeps the same position, or takes
        /// the one before when the last row went. For example, with 3 users, removing position 2
        /// leaves 2 users and selects position 1. With no users left, the admin is selected.
        /// </summary>
        public async Task<bool> RemoveCommand(UserViewModel userViewModel, bool showRemoveDialog = true)
        {
            if(showRemoveDialog)
            {
                var popup = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate(popup, 1))
                {
                    return false;
                }
            }
            var index = UserViewModels.IndexOf(userViewModel);
            UserViewModels.Remove(userViewModel);
            userViewModel.Dispose();
            _context.ObservableDevice.Users.Remove(userViewModel.User);
            if (UserViewModels.Count > 0)
            {
                if(UserViewModels.Count == index)
                {
                    index--;
                }
                SelectedIndexUser = index;
            }
            else
            {
                SelectedIndexAdmin = 0;
                SelectedIndexUser = -1;
            }
            return true;
        }
    
        /// <summary>
        /// Asks once, giving the count, for all selected users, then removes each one without its
        /// own dialog. After each removal the selection follows RemoveCommand.
        /// </summary>
        public async void RemoveUsersCommand(object elements)
        {
            var modelsCollection = ((IEnumerable)elements).Cast<UserViewModel>().ToArray();
            if(modelsCollection.Length != 0)
            {
                var popup = Mvx.IoCProvider.IoCConstruct<RemoveItemsDialogViewModel>();
                if (!await _navigationService.Navigate(popup, modelsCollection.Length))
                {
                    return;
                }
                foreach (var viewModel in modelsCollection)
                {
                    await RemoveCommand(viewModel, false);
                }
                RemovedItem = true;
            }
        }
        #endregion
        #region IUserManager Methods ......................................................
        /// <summary>
        /// Rebuilds both lists from the device users on each new configuration. Only active users
        /// are shown: category Administrator goes to the admin list and all others to the user list.
        /// AddAdministrator clears the admin list, so only the last such user stays. A default
        /// administrator is made when none was active.
        /// </summary>
        private void Initialize(NewConfigurationMessage message)
        {
            Clear();
            IsInstallerMode = _context.CurrentContext.AuthorizationType == AuthorizationType.Installer;
            foreach (var user in _context.ObservableDevice.Users)
            {
                if (user.IsActive)
                {
                    if (user.Category == UserCategoryType.Administrator)
                    {
                        AddAdministrator(user);
                    }
                    else
                    {
                        AddUser(user);
                    }
                }
            }
            if(AdminViewModels.Count == 0)
            {
                var length = ((ByteParam)_memoryMapService.GetParam<CpxUserCodeLength>(_context.CurrentContext.Config)).Value;
                var admin = UserFactory.GetAdministrator(_context.CurrentContext.Counts.Partitions, length);
                AddAdministrator(admin);
            }
        }
    
        private void Clear()
        {
            foreach (UserViewModel user in UserViewModels)
            {
                user.Dispose();
            }
            CreateObservableCollections();        
            SelectedUser = null;
        }
    
        /// <summary>
        /// Replaces any existing admin, so the list always holds at most one.
        /// </summary>
        private void AddAdministrator(IUser user)
        {
            var userObservable = GetAdminObservable(user);
            userObservable.DisplayCategory = _context.CurrentContext.Properties.Support.UserCategory;
            AdminViewModels.Clear();
            var vm = Mvx.IoCProvider.IoCConstruct<AdminViewModel>();
            vm.Initialize(userObservable);
            AdminViewModels.Add(vm);
        }
    
        /// <summary>
        /// With updateContext, the user also joins the device list and the view list is rebuilt
        /// sorted by User.Id. The new collection needs its change handler hooked and a manual
        /// notification, because replacing it raises no CollectionChanged.
        /// </summary>
        private void AddUser(IUser user, bool updateContext = false)
        {
            var userObservable = GetUserObservable(user);
            userObservable.DisplayCategory = _context.CurrentContext.Properties.Support.UserCategory;
            var vm = Mvx.IoCProvider.IoCConstruct<UserViewModel>();
            vm.Initialize(userObservable);
            UserViewModels.Add(vm);
            if(updateContext)
            {
                _context.ObservableDevice.Users.Add(user);
                UserViewModels = new ObservableCollection<UserViewModel>(UserViewModels.OrderBy(e => e.User.Id));
                UserViewModels.CollectionChanged += UserViewModels_CollectionChanged;
                UserViewModels_CollectionChanged(this, null);
            }
        }
    
        /// <summary>
        /// An existing UserObservable is reused as is, so edits reach the same object held in the
        /// device user list. Plain users are wrapped with the partition count and the A1D8UserIds
        /// support flag.
        /// </summary>
        private UserObservable GetAdminObservable(IUser user)
        {
            return user as UserObservable ?? new AdminObservable(user, _context.ObservableDevice.Partitions.Count, _context.ObservableDevice.Support.A1D8UserIds);
        }
    
        private UserObservable GetUserObservable(IUser user)
        {
            return user as UserObservable ?? new UserObservable(user, _context.ObservableDevice.Partitions.Count, _context.ObservableDevice.Support.A1D8UserIds);
        }
    
        /// <summary>
        /// Passes at once when the stored admin code equals the administrator's code. Otherwise the
        /// result is whatever the access dialog returns for that admin, and a null stored code
        /// always leads to the dialog.
        /// </summary>
        private async Task<bool> CheckCode(IUser adminUser)
        {
            string adminCode = _appConfigurationService.GetAdminCode();
            if(adminCode != null && adminCode == adminUser?.Code)
            {
                return true;
            }
            var popup = Mvx.IoCProvider.IoCConstruct<AccessToModifyUsersDialogViewModel>();
            popup.Title = Resource.AccessToModifyUsers;
            return await _navigationService.Navigate(popup, adminUser);
        }
        #endregion
        #region IContextUpdater implementation ---------------------------------------
        
            /// <summary>
            /// Only a CPX device is written; other devices are left untouched. For each id from 0
            /// to Counts.Users-1, it copies the user with that id or adds an unassigned user when
            /// none exists, so entries follow id order. With validates true, a user failing
            /// Validates adds no entry. Listeners then get a DevicesChangedMessage.
            /// </summary>
            public void UpdateContext(IDevice device, bool validates = true)
            {
                if(!(device is ICpxDevice nDevice))
                {
                    return;
                }
                nDevice.Users?.Clear();
                for(int i = 0; i < device.Counts.Users; i++)
                {
                    var user = _allUsers.FirstOrDefault(u => u.User.Id == i);
                    if(user != null)
                    {
                        if(!validates || user.Validates)
                        {
                            var newUser = UserFactory.GetUser(nDevice, user.User);
                            nDevice.Users.Add(newUser);
                        }
                    }
                    else
                    {
                        nDevice.Users.Add(UserFactory.GetUnassignedUser(nDevice) as User);
                    }
                }
                _messenger.Publish(new DevicesChangedMessage(this, device, validates));
                _logger.Info($"{this} updated context");
            }
        #endregion
        
        /// <summary>
        /// Partition changes are handled by rewriting the whole user list.
        /// </summary>
        public void RefreshPartitions(IDevice device, bool validates = true) => UpdateContext(device, validates);
    }
}
