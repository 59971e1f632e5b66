using System.Collections.Generic;
using Application.Core.DataContext;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class AddTransmitterSmsNotificationDialogViewModel
    {
        /// <summary>
        /// Builds the number row; Prepare builds the event tree. The button reads Add until InitWith
        /// switches the dialog to editing.
        /// </summary>
        public AddTransmitterSmsNotificationDialogViewModel(IDataContext context)
        {
            _context = context;
            _comboBoxesWithActions = new List<ComboBoxListItemModel>();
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
