/*
 * A bindable list row for one SMS forwarding rule, whose Sender and Recipient raise change
 * notifications through SetProperty and are joined into its search text.
 */
using MvvmCross.ViewModels;

namespace VALNOTEC.Config.Two.Core.Models
{
    /// <summary>
    /// Forwarding of the SMS messages received from Sender to Recipient.
    /// </summary>
    public class SmsForwardModel : MvxNotifyPropertyChanged, IListItem
    {
        private string _sender;
        private string _recipient;

        public string IconResourceName => "MessageArrowRightOutline";

        public string Sender
        {
            get => _sender;
            set => SetProperty(ref _sender, value);
        }

        public string Recipient
        {
            get => _recipient;
            set => SetProperty(ref _recipient, value);
        }

        /// <summary>
        /// A null side prints as empty, so a null Sender with Recipient "123" gives " -&gt; 123".
        /// </summary>
        public string ToSearchString()
            => $"{Sender} -> {Recipient}";
    }
}
