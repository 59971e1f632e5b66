using System.Collections.Generic;
using Application.Core.MvvmApp.Models.ListModels;
using Application.Core.MvvmApp.ViewModels;
using Application.Core.Utils;
using Application.Core.Resources;
using VALNOTEC.Config.Two.Core.Models;

namespace VALNOTEC.Config.Two.Core.ViewModels
{
    /// <summary>
    /// Dialog that edits an SMS forwarding rule. Only the recipient is validated; the sender passes
    /// through as entered.
    /// </summary>
    public partial class AddSmsForwardDialogViewModel : BaseDialogViewModel<SmsForwardModel, SmsForwardModel>
    {
        private IList<ListItemModel> _smsForwardGroup;
        public bool _isValid;
        private readonly PhoneNumberListItemModel _sender;
        private readonly PhoneNumberListItemModel _recipient;

        public IList<ListItemModel> SmsForwardGroup
        {
            get => _smsForwardGroup;
            set => SetProperty(ref _smsForwardGroup, value);
        }
        
        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }
        
        public string AddButtonText { get; set; }
        
        private void InitializeGroups()
        {
            SmsForwardGroup = new List<ListItemModel>
            {
                _sender,
                _recipient
            };
        }
        
        private void AddActions()
        {
            // Only recipient edits revalidate. Changing the sender leaves IsValid as it was.
            _recipient.ChangeStateAction = () => IsValid = Functions.IsPhoneNumber(_recipient.Value);
        }

        public override void Prepare(SmsForwardModel parameter)
        {
            _sender.Value = parameter.Sender;
            _recipient.Value = parameter.Recipient;
            // Initial check for a prefilled recipient, since the change action fires only on later
            // edits.
            IsValid = Functions.IsPhoneNumber(_recipient.Value);
            AddButtonText = Resource.Save;
        }

        public async void AddCommand()
        {
            // Builds a new model from both fields rather than returning the prepared one.
            await CloseCommand(new SmsForwardModel
            {
                Recipient = _recipient.Value,
                Sender = _sender.Value
            });
        }
    }
}
