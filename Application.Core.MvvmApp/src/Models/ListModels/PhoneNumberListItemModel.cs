namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A phone number row.
    /// </summary>
    public class PhoneNumberListItemModel : TextListItemModel
    {
        public PhoneNumberListItemModel(int maxLength) : base(maxLength)
        {
        }
    }
}
