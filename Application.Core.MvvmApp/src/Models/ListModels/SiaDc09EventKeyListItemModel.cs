using System;
using MvvmCross.Plugin.Messenger;
using Application.Core.Resources;
using Application.Core.Utils;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// The SIA DC-09 event key of one monitoring event. The view calls ValueChanged after a valid
    /// edit and ValueRestored after an invalid one, which puts back the last valid key.
    /// </summary>
    public class SiaDc09EventKeyListItemModel : TextListItemModel
    {
        private const int EventKeyLength = 2;

        private readonly IMvxMessenger _messenger;

        public string LastProperValue { get; private set; } = string.Empty;

        public Action ValueRestored { get; set; }

        public SiaDc09EventKeyListItemModel(IMvxMessenger messenger) : base(EventKeyLength)
        {
            _messenger = messenger;
            ValueRegexAction = Functions.IsValidBasicText;
            ValueRestored = RestoreLastProperValue;
        }

        /// <summary>
        /// Stores a value read from the configuration and takes it as the last valid key.
        /// </summary>
        public void SetAnyValue(string value)
        {
            Value = value;
            LastProperValue = value;
        }

        public void ValueChanged()
        {
            LastProperValue = Value;
            RaiseStateChanged();
        }

        private void RestoreLastProperValue()
        {
            Value = LastProperValue;
            PublishWarning(_messenger, Resource.TextBoxValidationError);
        }
    }
}
