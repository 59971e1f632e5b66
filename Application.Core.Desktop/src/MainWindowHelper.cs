using System;
using System.Runtime.InteropServices;

namespace Application.Core.Desktop
{
    /// <summary>
    /// The window facts that 006 needs from the shell. VALNOTEC.Config.Two.Desktop.Utils.MainWindowHelper
    /// reads them from here, so there is one answer and no reference from 006 to the shell.
    /// </summary>
    public static class MainWindowHelper
    {
        /// <summary>
        /// True only when the foreground window belongs to this process. It is false when no window
        /// has focus, which shows as a zero handle.
        /// </summary>
        public static bool IsApplicationActive
        {
            get
            {
                var activatedHandle = GetForegroundWindow();
                if (activatedHandle == IntPtr.Zero)
                {
                    return false;
                }
                var procId = System.Diagnostics.Process.GetCurrentProcess().Id;
                // The thread id returned by the call is discarded; only the owning process id is
                // compared.
                _ = GetWindowThreadProcessId(activatedHandle, out var activeProcId);
                return activeProcId == procId;
            }
        }

        [DllImport("user32.dll")]
        private static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        private static extern int GetWindowThreadProcessId(IntPtr handle, out int processId);
    }
}
