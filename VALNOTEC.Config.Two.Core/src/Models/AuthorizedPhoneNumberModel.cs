using Application.Core.Domain.Sms;
using Application.Core.Resources;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.Models
{
    public class AuthorizedPhoneNumberModel : MvxNotifyPropertyChanged, IAuthorizedPhoneNumber, IListItem
    {
        private string _phoneNumber;

        public string IconResourceName => "PhoneIncoming";

        public string PhoneNumberText => Resource.PhoneNumber;

        public string PhoneNumber
        {
            get => _phoneNumber;
            set => SetProperty(ref _phoneNumber, value);
        }

        /// <summary>
        /// The localized label joined to the number. A null number leaves only the label and colon.
        /// </summary>
        public object ToSearchString()
            => $"{PhoneNumberText}: {PhoneNumber}";
    }
}
