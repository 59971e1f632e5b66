namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A check box row with an icon named by IconResourceName.
    /// </summary>
    public class CheckableWithIconListItemModel : CheckableListItemModel
    {
        private string _iconResourceName;

        public string IconResourceName
        {
            get => _iconResourceName;
            set => SetProperty(ref _iconResourceName, value);
        }
    }
}
