namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// A serial number row whose length depends on the device type chosen.
    /// </summary>
    public class SerialTextListItemModel : TextListItemModel
    {
        public SerialTextListItemModel(int maxLength) : base(maxLength)
        {
        }

        public void UpdateMaxLength(int maxLength)
        {
            MaxLength = maxLength;
        }
    }
}
