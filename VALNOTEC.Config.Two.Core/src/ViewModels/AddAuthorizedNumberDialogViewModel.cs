using System.Collections.Generic;
using System.Threading.Tasks;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Utils;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog that edits one authorized phone number. IsValid follows whether the entered value
    /// passes Functions.IsPhoneNumber.
    /// </summary>
    public partial class AddAuthorizedNumberDialogViewModel : BaseDialogViewModel<AuthorizedPhoneNumberModel, AuthorizedPhoneNumberModel>
    {
        private IList<ListItemModel> _phoneNumberGroup;
        private bool _isValid;
        private readonly PhoneNumberListItemModel _phoneNumber;
        
        
        public IList<ListItemModel> PhoneNumberGroup
        {
            get => _phoneNumberGroup;
            set => SetProperty(ref _phoneNumberGroup, value);
        }

        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }
        
        public string AddButtonText { get; set; }
        
        public override Task Initialize()
        {
            InitializeGroups();
            AddActions();
            return base. Initialize();
        }

        private void InitializeGroups()
        {
            PhoneNumberGroup = new List<ListItemModel>
            {
                _phoneNumber
            };
        }

        private void AddActions()
        {
            // Revalidates on every edit so IsValid follows the text as the user types.
            _phoneNumber.ChangeStateAction = () => IsValid = Functions.IsPhoneNumber(_phoneNumber.Value);
        }

        public override void Prepare(AuthorizedPhoneNumberModel parameter)
        {
            _phoneNumber.Value = parameter.PhoneNumber;
            // Checked once here because the change action fires only on later edits, so a
            // prefilled number starts with the right state.
            IsValid = Functions.IsPhoneNumber(_phoneNumber.Value);
            AddButtonText = Resource.Save;
        }

        /// <summary>
        /// The result is a new model holding only the number, not the one passed to Prepare.
        /// </summary>
        public async void AddCommand()
        {
            await CloseCommand(new AuthorizedPhoneNumberModel
            {
                PhoneNumber = _phoneNumber.Value
            });
        }
    }
}
