namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A text row that takes hexadecimal digits only.
    /// </summary>
    public class HexTextListItemModel : TextListItemModel
    {
        public HexTextListItemModel(int maxLength) : base(maxLength)
        {
        }
    }
}
