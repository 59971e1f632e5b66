namespace Application.Core.MvvmApp.Models.ListModels.Wrappers
{
    /// <summary>
    /// Puts a check box in front of another row. Changing IsSelected runs the change actions.
    /// </summary>
    public class CheckableListItemWrapper : ListItemModel
    {
        private bool _isSelected;

        public ListItemModel ListItem { get; }

        public bool IsSelected
        {
            get => _isSelected;
            set
            {
                var changed = _isSelected != value;
                SetProperty(ref _isSelected, value);

                if (changed)
                {
                    RaiseStateChanged();
                }
            }
        }

        public CheckableListItemWrapper(ListItemModel listItem)
        {
            ListItem = listItem;
            Text = listItem?.Text;
        }
    }
}
