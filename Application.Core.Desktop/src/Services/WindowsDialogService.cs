using System.Collections.Generic;
using System.Linq;
using Application.Core.Services;
using Microsoft.Win32;

namespace Application.Core.Desktop.Services
{
    /// <summary>
    /// The Windows open and save file dialogs. Each filter is a "Name|*.ext" pair; empty filters
    /// are left out, and with none the dialog lists every file.
    /// </summary>
    public class WindowsDialogService : IWindowsDialogService
    {
        public string GetPathToFileOpen(IEnumerable<string> filters, string defaultExtension, string fileName = null)
        {
            var dialog = new OpenFileDialog { CheckFileExists = true };
            return Show(dialog, filters, defaultExtension, fileName);
        }

        public string GetPathToFileSave(IEnumerable<string> filters, string defaultExtension, string fileName = null)
        {
            var dialog = new SaveFileDialog { OverwritePrompt = true };
            return Show(dialog, filters, defaultExtension, fileName);
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled.
        /// </summary>
        private static string Show(FileDialog dialog, IEnumerable<string> filters, string defaultExtension, string fileName)
        {
            dialog.Filter = string.Join("|", (filters ?? Enumerable.Empty<string>()).Where(f => !string.IsNullOrEmpty(f)));
            dialog.DefaultExt = defaultExtension ?? string.Empty;
            dialog.AddExtension = !string.IsNullOrEmpty(defaultExtension);
            dialog.FileName = fileName ?? string.Empty;
            return dialog.ShowDialog() == true ? dialog.FileName : null;
        }
    }
}
