using System.Windows.Input;

namespace Application.Core.MvvmApp.Models
{
    /// <summary>
    /// A list item that expands to show its children.
    /// </summary>
    public interface IExpandingModel
    {
        bool IsExpanded { get; }

        ICommand ExpandCommand { get; }
    }
}
