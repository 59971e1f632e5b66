using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class AddAuthorizedNumberDialogViewModel
    {
        /// <summary>
        /// Builds the number row. The button reads Add until Prepare switches the dialog to editing.
        /// </summary>
        public AddAuthorizedNumberDialogViewModel()
        {
            _phoneNumber = new PhoneNumberListItemModel(15)
            {
                Text = Resource.PhoneNumber,
                ErrorMessage = Resource.InvalidDataFormat,
                ValueRegexAction = Functions.IsPhoneNumber
            };
            AddButtonText = Resource.Add;
        }
    }
}
