namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// A checkable list item whose check box may be read-only.
    /// </summary>
    public interface ICheckableListItem
    {
        bool IsReadOnly { get; }
    }
}
