using Application.Core.Resources;
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// A custom SMS text. Combo boxes list the model itself, so ToString gives the text.
    /// </summary>
    public class SmsCustomMessageModel : MvxNotifyPropertyChanged, IListItem
    {
        private string _message;

        public string IconResourceName => "MessageTextOutline";

        public string SmsMessageText => Resource.SmsMessageText;

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value);
        }

        public string ToSearchString()
            => $"{SmsMessageText}: {Message}";

        public override string ToString()
            => Message;
    }
}
