using System.Collections.Generic;

namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A drop-down row choosing one of ComboBoxItems. SelectedItem is set by code and runs the
    /// change actions when the selection changes; SelectedItemObservable is bound by the view and
    /// runs them through OnSelectedByUser. LastSelectedItem keeps the choice made before the
    /// latest one.
    /// </summary>
    public class ComboBoxListItemModel : ListItemModel
    {
        private IList<object> _comboBoxItems = new List<object>();
        private object _selectedItem;
        private string _emptyListText;

        public IList<object> ComboBoxItems
        {
            get => _comboBoxItems;
            set
            {
                SetProperty(ref _comboBoxItems, value);
                RaisePropertyChanged(nameof(SelectedIndex));
            }
        }

        public object SelectedItem
        {
            get => _selectedItem;
            set
            {
                if (SetSelectedItem(value))
                {
                    RaiseStateChanged();
                }
            }
        }

        public object SelectedItemObservable
        {
            get => _selectedItem;
            set
            {
                SetSelectedItem(value);
                OnSelectedByUser(value);
            }
        }

        public object LastSelectedItem { get; private set; }

        /// <summary>
        /// Position of the selected item in ComboBoxItems, -1 when nothing is selected.
        /// </summary>
        public int SelectedIndex
        {
            get => _comboBoxItems?.IndexOf(_selectedItem) ?? -1;
            set => SelectedItem = _comboBoxItems != null && value >= 0 && value < _comboBoxItems.Count ? _comboBoxItems[value] : null;
        }

        /// <summary>
        /// Shown instead of the drop-down while ComboBoxItems is empty.
        /// </summary>
        public string EmptyListText
        {
            get => _emptyListText;
            set => SetProperty(ref _emptyListText, value);
        }

        /// <summary>
        /// Runs after the user chose an item; the base runs the change actions.
        /// </summary>
        protected virtual void OnSelectedByUser(object item)
        {
            RaiseStateChanged();
        }

        /// <summary>
        /// Stores the selection without running the change actions; true when it changed.
        /// </summary>
        protected bool SetSelectedItem(object value)
        {
            if (!Equals(_selectedItem, value))
            {
                LastSelectedItem = _selectedItem;
            }

            var changed = SetProperty(ref _selectedItem, value, nameof(SelectedItem));
            RaisePropertyChanged(nameof(SelectedItemObservable));
            RaisePropertyChanged(nameof(SelectedIndex));
            return changed;
        }
    }
}
