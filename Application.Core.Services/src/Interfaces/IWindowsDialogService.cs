using System.Collections.Generic;

namespace Application.Core.Services
{
    /// <summary>
    /// The system's open and save file dialogs.
    /// </summary>
    public interface IWindowsDialogService
    {
        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        string GetPathToFileOpen(IEnumerable<string> filters, string defaultExtension, string fileName = null);

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        string GetPathToFileSave(IEnumerable<string> filters, string defaultExtension, string fileName = null);
    }
}
