// Stand-in for the MaterialDesignThemes package: the extension that opens a dialog on a given host.
using System.Threading.Tasks;

namespace MaterialDesignThemes.Wpf
{
    public static class DialogHostEx
    {
        /// <summary>
        /// Shows content in the host's dialog; the task ends when the dialog closes.
        /// </summary>
        public static Task<object> ShowDialog(this DialogHost dialogHost, object content)
        {
            return dialogHost.Show(content);
        }
    }
}
