using System;
using System.Collections.Generic;
using MvvmCross.ViewModels;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// Base of the rows shown in the settings lists. Items holds the rows nested under this one.
    /// Code sets the plain value properties of the subclasses; the view sets their Observable
    /// counterparts. The rows say which of them run ChangeStateAction and ChangeStateActionWithCaller.
    /// </summary>
    public class ListItemModel : MvxNotifyPropertyChanged
    {
        private string _text;
        private bool _isVisible = true;
        private bool _isVisibleExpanded = true;
        private IList<ListItemModel> _items = new List<ListItemModel>();
        private string _info;
        private string _hint;
        private string _errorMessage;
        private bool _isEnabled = true;
        private bool _isValid = true;
        private bool _isReadOnly;
        private bool _isInactive;
        private ListItemModel _owner;

        public int Id { get; set; }

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public bool IsVisible
        {
            get => _isVisible;
            set => SetProperty(ref _isVisible, value);
        }

        /// <summary>
        /// Whether the row is shown while its parent is expanded.
        /// </summary>
        public bool IsVisibleExpanded
        {
            get => _isVisibleExpanded;
            set => SetProperty(ref _isVisibleExpanded, value);
        }

        public ListItemModel Parent { get; set; }

        /// <summary>
        /// The domain object the row stands for.
        /// </summary>
        public object ExtraData { get; set; }

        /// <summary>
        /// The rows nested under this one. The first row that holds a row owns it (a search result
        /// only shows it).
        /// </summary>
        public IList<ListItemModel> Items
        {
            get => _items;
            set
            {
                SetProperty(ref _items, value);
                foreach (var item in value ?? new List<ListItemModel>())
                {
                    if (item != null)
                    {
                        item._owner ??= this;
                    }
                }
            }
        }

        public string Info
        {
            get => _info;
            set => SetProperty(ref _info, value);
        }

        public string Hint
        {
            get => _hint;
            set => SetProperty(ref _hint, value);
        }

        public string ErrorMessage
        {
            get => _errorMessage;
            set => SetProperty(ref _errorMessage, value);
        }

        public bool IsEnabled
        {
            get => _isEnabled;
            set => SetProperty(ref _isEnabled, value);
        }

        /// <summary>
        /// False after FieldValidates found the value breaking its rule.
        /// </summary>
        public bool IsValid
        {
            get => _isValid;
            set => SetProperty(ref _isValid, value);
        }

        public bool IsReadOnly
        {
            get => _isReadOnly;
            set => SetProperty(ref _isReadOnly, value);
        }

        public bool IsInactive
        {
            get => _isInactive;
            set => SetProperty(ref _isInactive, value);
        }

        /// <summary>
        /// Runs after the row's value changed.
        /// </summary>
        public Action ChangeStateAction { get; set; }

        /// <summary>
        /// Runs after the row's value changed, with the row as argument.
        /// </summary>
        public Action<ListItemModel> ChangeStateActionWithCaller { get; set; }

        /// <summary>
        /// Whether the current value keeps the row's rule. Rows without a rule always validate.
        /// </summary>
        public virtual bool Validates => true;

        /// <summary>
        /// The row lies under an unticked box: its feature is off.
        /// </summary>
        private bool IsFeatureOff => _owner != null && ((_owner as CheckableListItemModel)?.Checked == false || _owner.IsFeatureOff);

        /// <summary>
        /// Checks the value against the row's rule and shows the outcome through IsValid. The rule
        /// holds only while the row's feature is on.
        /// </summary>
        public virtual bool FieldValidates()
        {
            IsValid = IsFeatureOff || Validates;
            return IsValid;
        }

        public ListItemModel ShallowCopy()
        {
            return (ListItemModel)MemberwiseClone();
        }

        /// <summary>
        /// The text a search matches against.
        /// </summary>
        public virtual string ToSearchingString()
        {
            return Text;
        }

        protected virtual void RaiseStateChanged()
        {
            ChangeStateAction?.Invoke();
            ChangeStateActionWithCaller?.Invoke(this);
        }
    }
}
