namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A text row that takes digits only.
    /// </summary>
    public class TextNumericListItemModel : TextListItemModel
    {
        public TextNumericListItemModel(int maxLength) : base(maxLength)
        {
        }
    }
}
