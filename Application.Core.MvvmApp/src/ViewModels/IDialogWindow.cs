namespace Application.Core.MvvmApp.ViewModels
{
    /// <summary>
    /// The data context of a dialog view, as the desktop dialog host sees it.
    /// </summary>
    public interface IDialogWindow
    {
        bool StaysOnTop { get; }
    }
}
