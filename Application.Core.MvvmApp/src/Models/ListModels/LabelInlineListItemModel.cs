namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A read-only row showing Header and Text on one line.
    /// </summary>
    public class LabelInlineListItemModel : ListItemModel
    {
        private string _header;

        public string Header
        {
            get => _header;
            set => SetProperty(ref _header, value);
        }
    }
}
