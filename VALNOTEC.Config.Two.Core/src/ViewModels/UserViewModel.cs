/*
 * Edits one ordinary user through name, code and category fields and a partitions group. Each
 * field writes its value back to the user observable when it changes. UsersViewModel creates this
 * view model, calls Initialize with the user, and handles the removal message it publishes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Application.Core.DataContext;
using Application.Core.Domain.Users;
using Application.Core.MvvmApp.Messages;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.Utils;
using Application.Core.Resources;
using Application.Core.Services;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Messages.RemoveMessages;
using VALNOTEC.Config.Two.Core.ObservableDevice.ObservableModels;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class UserViewModel : UserBaseViewModel
    {
        /// <summary>
        /// Offers only User and UnlockApart.
        /// </summary>
        private readonly ComboBoxListItemModel _category;
    
        public UserViewModel(IMemoryMapService memoryMapService, IDataContext context) : 
            base(memoryMapService, context) 
        {
            _category = new ComboBoxListItemModel
            {
                Text = Resource.Category,
                ComboBoxItems = new List<object> { UserCategoryType.User, UserCategoryType.UnlockApart }
            };
            // Fields are put into the groups here, and Initialize later removes the ones the
            // device does not support.
            InitializeGroups();
            AddActions();
            _subscriptionTokens.Add(_messenger.Subscribe<PartitionsChangedMessage>(PartitionsChanged));
            _subscriptionTokens.Add(_messenger.Subscribe<ValidateMessage>(Validate));
        }
        
        /// <summary>
        /// Validity follows only the access code field.
        /// </summary>
        public override bool Validates => _code.Validates;
    
        private void Validate(ValidateMessage message)
        {
           string name = string.IsNullOrEmpty(_name.Value) ? _name.Hint : _name.Value;
            ValidatorAssistant.AddIfWrong(message, _code, $"{Resource.Users} -> {name}", this);
        }
    
        /// <summary>
        /// Must run before the view is used. The name Hint holds the user's default name, which is
        /// also used in validation text when the name is empty.
        /// </summary>
        public void Initialize(UserObservable user)
        {
            DeviceProperties = _context.CurrentContext.Properties;
            User = user;
            Init();
            if(!DeviceProperties.Support.UserName)
            {
                GeneralOptionsGroup.Items.Remove(_name);
            }
            if(!DeviceProperties.Support.UserCategory)
            {
                GeneralOptionsGroup.Items.Remove(_category);
            }
            _name.Value = user.Name;
            _name.Hint = user.GetDefaultName;
            _code.Value = user.Code;
            // Gives null when the user's category is neither offered value, so no category shows
            // as selected.
            _category.SelectedItem = _category.ComboBoxItems.SingleOrDefault(e => (UserCategoryType)e == user.Category);
            RefreshPartitions();
        }
    
        private void AddActions()
        {
            _name.ChangeStateAction = () => User.Name = _name.Value;
            // A selection that is not a UserCategoryType writes the enum default.
            _category.ChangeStateAction = () => User.Category = _category.SelectedItem is UserCategoryType type ? type : default;
            _code.ChangeStateAction = () => User.Code = _code.Value;
        }
    
        /// <summary>
        /// The partition rows are refreshed whenever partitions change.
        /// </summary>
        private void PartitionsChanged(PartitionsChangedMessage message)
        {
            RefreshPartitions();
        }
        private void InitializeGroups()
        {
            GeneralOptionsGroup.Items = new List<ListItemModel>
            {
                _name,
                _code,
                _category,
            };
            
            PartitionsGroup.Items = new List<ListItemModel> ();
        }
        public void Remove()
        {
            // UsersViewModel confirms and removes the user. The callback closes this view only
            // after a removal.
            _messenger.Publish(new RemoveUserMessage(this, User, async () => await CloseCommand()));            
        }
    
    }
}
