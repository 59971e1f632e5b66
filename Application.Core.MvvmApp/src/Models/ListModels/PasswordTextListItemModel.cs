using System;
using MvvmCross.Plugin.Messenger;
using Application.Core.Resources;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A code or password row. Setting Value remembers it as LastProperValue when it keeps the
    /// rule; SetAnyValue stores a value without that check. When the view has put back the last
    /// proper value, ValueRestored shows WrongCodeInfo as a notice.
    /// </summary>
    public class PasswordTextListItemModel : TextListItemModel
    {
        private readonly IMvxMessenger _messenger;
        private bool _canPeek;
        private bool _isNumericOnly = true;
        private bool _displayValue;
        private string _wrongCodeInfo;
        private bool _settingAnyValue;

        /// <summary>
        /// The user may show the value in plain text.
        /// </summary>
        public bool CanPeek
        {
            get => _canPeek;
            set => SetProperty(ref _canPeek, value);
        }

        public bool IsNumericOnly
        {
            get => _isNumericOnly;
            set => SetProperty(ref _isNumericOnly, value);
        }

        /// <summary>
        /// The value is shown in plain text.
        /// </summary>
        public bool DisplayValue
        {
            get => _displayValue;
            set => SetProperty(ref _displayValue, value);
        }

        public string WrongCodeInfo
        {
            get => _wrongCodeInfo;
            set => SetProperty(ref _wrongCodeInfo, value);
        }

        public string LastProperValue { get; private set; } = string.Empty;

        public Action ValueRestored { get; set; }

        public PasswordTextListItemModel(int maxLength, IMvxMessenger messenger = null) : base(maxLength)
        {
            _messenger = messenger;
            ValueRestored = NotifyValueRestored;
        }

        /// <summary>
        /// Stores the value without checking it, so LastProperValue stays as it was.
        /// </summary>
        public void SetAnyValue(string value)
        {
            _settingAnyValue = true;
            try
            {
                Value = value;
            }
            finally
            {
                _settingAnyValue = false;
            }
        }

        protected override void SetValue(string value)
        {
            base.SetValue(value);

            if (!_settingAnyValue && (ValueRegexAction == null || ValueRegexAction(value ?? string.Empty)))
            {
                LastProperValue = value;
            }
        }

        private void NotifyValueRestored()
        {
            var info = string.IsNullOrEmpty(WrongCodeInfo) ? Resource.TextBoxValidationError : WrongCodeInfo;
            PublishWarning(_messenger, info);
        }
    }
}
