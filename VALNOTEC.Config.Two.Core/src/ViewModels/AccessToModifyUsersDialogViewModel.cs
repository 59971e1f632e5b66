/*
 * Dialog that asks for the administrator code before users can be modified. Prepare receives the
 * admin user, and OpenCommand compares the entered code with that user's code. On a match it
 * stores the code in the app configuration and closes with true. A mismatch shows an error that
 * clears as soon as the code field changes.
 */
using System;
using System.Collections.Generic;
using Application.Core.Domain.Users;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Resources;
using Application.Core.Utils;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Services;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public class AccessToModifyUsersDialogViewModel : BaseDialogViewModel<IUser, bool>
    {
        private bool _errorVisible;
        private ICollection<ListItemModel> _passwordGroup = new List<ListItemModel>();

        /// <summary>
        /// Entered text is checked with Functions.IsCodeText.
        /// </summary>
        private readonly PasswordTextListItemModel _adminCode = new PasswordTextListItemModel(7) { Text = Resource.AccessCodeAdmin, IsVisible = true, Hint = Resource.EnterCode, CanPeek = true, ValueRegexAction = Functions.IsCodeText };

        private readonly IAppConfigurationService _appConfigurationService;
        private IUser _adminUser;

        public bool ErrorVisible { get => _errorVisible; set => SetProperty(ref _errorVisible, value); }
        public ICollection<ListItemModel> PasswordGroup { get => _passwordGroup; set => SetProperty(ref _passwordGroup, value); }

        public string Value { get => _adminCode.Value; set => _adminCode.Value = value; }

        public AccessToModifyUsersDialogViewModel(IAppConfigurationService appConfigurationService)
        {
            _appConfigurationService = appConfigurationService;

            // Any edit of the code hides the error shown by a failed attempt.
            _adminCode.ChangeStateAction = () => { ErrorVisible = false; };
            PasswordGroup = new List<ListItemModel> { _adminCode };
        }

        /// <summary>
        /// Must run before OpenCommand, because IsCorrectCode reads this user's code.
        /// </summary>
        public override void Prepare(IUser adminUser)
        {
            _adminUser = adminUser;
        }

        public async void OpenCommand()
        {
            if (IsCorrectCode())
            {
                // The code is stored before the dialog closes with true.
                _appConfigurationService.SetAdminCode(_adminCode.Value);
                await CloseCommand(true);
            }
            else
            {
                // The dialog stays open after a wrong code, so the user can try again.
                ErrorVisible = true;
            }
        }

        private bool IsCorrectCode()
        {
            // Plain string equality, so the comparison is exact and case-sensitive.
            return _adminUser?.Code == _adminCode.Value;
        }
    }
}
