namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A check box row. Checked is set by code and runs the change actions when the state
    /// changes; CheckedObservable is bound by the view and always runs them.
    /// </summary>
    public class CheckableListItemModel : ListItemModel, ICheckableListItem
    {
        private bool _checked;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (SetChecked(value))
                {
                    RaiseStateChanged();
                }
            }
        }

        public bool CheckedObservable
        {
            get => _checked;
            set
            {
                SetChecked(value);
                RaiseStateChanged();
            }
        }

        /// <summary>
        /// Stores the state without running the change actions; true when it changed.
        /// </summary>
        protected bool SetChecked(bool value)
        {
            var changed = SetProperty(ref _checked, value, nameof(Checked));
            RaisePropertyChanged(nameof(CheckedObservable));
            return changed;
        }
    }
}
