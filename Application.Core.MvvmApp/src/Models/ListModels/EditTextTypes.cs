namespace Application.Core.MvvmApp.Models.ListModels
{
    /// <summary>
    /// Maximum lengths of the kinds of text rows.
    /// </summary>
    public enum EditTextTypes
    {
        TEXT_STANDARD_TITLE = 31
    }
}
