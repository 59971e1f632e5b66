namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A check box row. Checked is set by code; CheckedObservable is bound by the view and also
    /// runs the change actions.
    /// </summary>
    public class CheckableListItemModel : ListItemModel, ICheckableListItem
    {
        private bool _checked;

        public bool Checked
        {
            get => _checked;
            set
            {
                SetProperty(ref _checked, value);
                RaisePropertyChanged(nameof(CheckedObservable));
            }
        }

        public bool CheckedObservable
        {
            get => _checked;
            set
            {
                SetProperty(ref _checked, value);
                RaisePropertyChanged(nameof(Checked));
                RaiseStateChanged();
            }
        }
    }
}
