using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.Resources;
using Application.Core.Utils;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    public partial class AddSmsForwardDialogViewModel
    {
        /// <summary>
        /// Builds both rows, places them and wires the recipient check. Only the recipient has a
        /// rule; the sender is taken as entered. The button reads Add until Prepare switches the
        /// dialog to editing.
        /// </summary>
        public AddSmsForwardDialogViewModel()
        {
            _sender = new PhoneNumberListItemModel(15)
            {
                Text = Resource.Sender
            };
            _recipient = new PhoneNumberListItemModel(15)
            {
                Text = Resource.Recipient,
                ErrorMessage = Resource.InvalidDataFormat,
                ValueRegexAction = Functions.IsPhoneNumber
            };
            AddButtonText = Resource.Add;

            InitializeGroups();
            AddActions();
        }
    }
}
