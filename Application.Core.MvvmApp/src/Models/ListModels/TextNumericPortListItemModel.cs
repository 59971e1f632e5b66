using MvvmCross.Plugin.Messenger;
using Application.Core.Resources;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A port number row. The view clamps a value outside MinValue..MaxValue to the nearer limit
    /// and then runs ValueRestored, which shows a notice.
    /// </summary>
    public class TextNumericPortListItemModel : TextNumericListItemModel
    {
        private readonly IMvxMessenger _messenger;

        public int MinValue { get; set; } = 1;

        public int MaxValue { get; set; } = 65535;

        public System.Action ValueRestored { get; set; }

        public TextNumericPortListItemModel(int maxLength, IMvxMessenger messenger) : base(maxLength)
        {
            _messenger = messenger;
            ValueRestored = NotifyValueRestored;
        }

        private void NotifyValueRestored()
        {
            PublishWarning(_messenger, Resource.TextBoxValidationError);
        }
    }
}
