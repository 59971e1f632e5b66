namespace Application.Core.MvvmApp.Models.MenuModels
{
    /// <summary>
    /// A menu heading with its own text; it may open a page too.
    /// </summary>
    public class MenuNodeModel : MenuItemBaseModel
    {
        private string _text;

        public string Text
        {
            get => _text;
            set => SetProperty(ref _text, value);
        }

        public string IconName { get; set; }
    }
}
