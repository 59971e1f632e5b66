using System;
using MvvmCross.Plugin.Messenger;
using Application.Core.Factories;
using Application.Core.MvvmApp.Messages;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A text entry row. Value is set by code; ObservableValue is bound by the view and also runs
    /// the change actions. ValueRegexAction is the rule the value must keep; a row without a rule
    /// accepts any text.
    /// </summary>
    public class TextListItemModel : ListItemModel, IHintItem
    {
        private string _value;
        private string _hintObservable;
        private int _maxLength;
        private Func<string, bool> _valueRegexAction;

        public int MaxLength
        {
            get => _maxLength;
            set => SetProperty(ref _maxLength, value);
        }

        public string Value
        {
            get => _value;
            set
            {
                SetValue(value);
                RaisePropertyChanged(nameof(ObservableValue));
            }
        }

        public string ObservableValue
        {
            get => _value;
            set
            {
                SetValue(value);
                RaisePropertyChanged(nameof(Value));
                RaiseStateChanged();
            }
        }

        public Func<string, bool> ValueRegexAction
        {
            get => _valueRegexAction;
            set
            {
                _valueRegexAction = value;
                RaisePropertyChanged(nameof(Validates));
            }
        }

        /// <summary>
        /// The hint while the value is empty, otherwise empty.
        /// </summary>
        public string HintObservable
        {
            get => _hintObservable ?? (string.IsNullOrEmpty(_value) ? Hint : string.Empty);
            set => SetProperty(ref _hintObservable, value);
        }

        public override bool Validates => ValueRegexAction == null || ValueRegexAction(Value ?? string.Empty);

        public TextListItemModel(int maxLength)
        {
            _maxLength = maxLength;
        }

        /// <summary>
        /// Stores the value; subclasses also record the values that keep the rule.
        /// </summary>
        protected virtual void SetValue(string value)
        {
            SetProperty(ref _value, value, nameof(Value));
            _hintObservable = null;
            RaisePropertyChanged(nameof(HintObservable));
        }

        /// <summary>
        /// Shows "Text: info" as a warning notice, e.g. after the view put back a value.
        /// </summary>
        protected void PublishWarning(IMvxMessenger messenger, string info)
        {
            messenger?.Publish(new SnackBarMessage(this, SnackBarMessageFactory.WarringMessage($"{Text}: {info}")));
        }
    }
}
