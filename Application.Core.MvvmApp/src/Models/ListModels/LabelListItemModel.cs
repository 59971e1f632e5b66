namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A read-only row showing Header above Text.
    /// </summary>
    public class LabelListItemModel : ListItemModel
    {
        private string _header;

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }
    }
}
