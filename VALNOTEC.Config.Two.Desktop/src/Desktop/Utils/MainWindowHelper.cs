using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using MvvmCross;
using System.Windows;
using System.Windows.Interop;
using Application.Core.Services;
using VALNOTEC.Config.Two.Desktop.Models;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Core.Services.ConfigurationService;
using VALNOTEC.Config.Two.Core.Messages;
using VALNOTEC.Config.Two.Core.Models;
using Application.Core.Domain.MemoryMap.Parameters.CPX;
using VALNOTEC.Config.Two.Core.Utils;
using Application.Core.DataContext;
using Application.Core.Domain.MemoryMap.Params;
using Application.Core.Domain.Device;
using Application.Core.Utils;
using VALNOTEC.Config.Two.Desktop.Views;
using System.IO;
using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Utils
{
    /// <summary>
    /// Process-wide window state shared by the desktop views: open windows, startup arguments,
    /// drag-and-drop rules and restart.
    /// </summary>
    public static class MainWindowHelper
    {
        #region Elements

        public static event Action<Window> WindowMoved;
        public static event Action<Window> WindowResized;
        public static List<MvxWindow> OpenWindows { get; set; } = new List<MvxWindow>();
        #endregion Elements

        #region Properties

        public static string[] StartupArgs { get; set; }
        /// <summary>
        /// True only when the foreground window belongs to this process.
        /// </summary>
        public static bool IsApplicationActive => Application.Core.Desktop.MainWindowHelper.IsApplicationActive;

        #endregion Properties

        #region Methods

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        private static IntPtr GetWindowHandle(Window window)
        {
            var windowHelper = new WindowInteropHelper(window);
            return windowHelper.Handle;
        }

        /// <summary>
        /// The native call brings the window forward first, then WPF activates it.
        /// </summary>
        public static void SetForegroundWindow(Window window)
        {
            _ = SetForegroundWindow(GetWindowHandle(window));
            window.Activate();
        }

        public static void RaiseOnWindowMoved(Window caller) => WindowMoved?.Invoke(caller);

        public static void RaiseOnWindowResized(Window caller) => WindowResized?.Invoke(caller);

        /// <summary>
        /// Per-user roaming folder named after the entry assembly, the same folder the settings and
        /// logs use.
        /// </summary>
        public static string ApplicationDataPath
        {
            get
            {
                return Path.Combine(
                    Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    Assembly.GetEntryAssembly().GetName().Name);
            }
        }

        /// <summary>
        /// Starts a new instance of the executable and shuts this one down. Outside the start view,
        /// the current configuration is first written to a temporary file. That file's path and the
        /// service code become the new process's arguments.
        /// </summary>
        public static void Restart(object sender)
        {
            var fileService = Mvx.IoCProvider.Resolve<IFileService>();
            var configurationService = Mvx.IoCProvider.Resolve<IConfigurationService>();
            var deviceService = Mvx.IoCProvider.Resolve<IDeviceService>();
            var memoryMapService = Mvx.IoCProvider.Resolve<IMemoryMapService>();
            var serializeService = Mvx.IoCProvider.Resolve<ISerializeService>();
            var messenger = Mvx.IoCProvider.Resolve<IMvxMessenger>();
            var context = Mvx.IoCProvider.Resolve<IDataContext>();

            var args = Array.Empty<string>();

            if (!WindowHelper.InStartView)
            {
                // Published before the clone is taken, so subscribers can update the current
                // context that is copied next.
                messenger.Publish(new UpdateCurrenctContextMessage(sender));

                IDevice config = deviceService.GetDeviceClone(context.CurrentContext);
                context.FileContext = config;

                // GetTempFileName creates an empty file with a unique name. The config name and
                // ".tmp" are appended to that name, e.g. "tmp1A2B.tmp" becomes
                // "tmp1A2B.tmp.MyConfig.tmp", and this longer path is the one written below.
                var tempBaseFilePath = Path.GetTempFileName();
                var tempFilePath = tempBaseFilePath + "." + WindowHelper.CurrentConfigName + ".tmp";

                byte[] fileEmi = configurationService.GetFileContent(true);

                TempFileModel tempFileModel = new()
                {
                    SerializedEmiFile = fileEmi
                };

                // Subscribers may fill the model before it is serialized, so this must stay ahead
                // of Serialize.
                messenger.Publish(new PrepareTempFileMessage(sender, tempFileModel));

                var serializedObject = (string)serializeService.Serialize(tempFileModel);
                fileService.SaveTextFile(tempFilePath, serializedObject);
                File.Delete(tempBaseFilePath);
                var serviceCode = ((StrParamBase)memoryMapService.GetParam<CpxServiceCode>(context.CurrentContext.Config)).Value;
                // Each argument is enclosed in quotes so that paths with spaces survive being
                // joined with single spaces below.
                args = new[] { tempFilePath, serviceCode }.Select(Functions.EncloseInQuotations).ToArray();
            }
            // From the start view, args is still empty, so the new instance starts with an empty
            // command line.
            System.Diagnostics.Process.Start(System.Windows.Application.ResourceAssembly.Location, string.Join(" ", args));
            System.Windows.Application.Current.Shutdown();
        }

        /// <summary>
        /// Decides whether a dropped file's extension fits the given window. The main window
        /// accepts every known extension and redirects history and firmware files to their own
        /// windows. The other windows accept only their own types.
        /// </summary>
        public static bool IsProperDropFile(string filePath, WindowType window, out WindowType windowToUse)
        {
            windowToUse = window;
            // Comparison ignores case, e.g. "DATA.ELG" matches ".elg". A file without an extension
            // gives an empty string, which matches nothing.
            var extension = Path.GetExtension(filePath).ToLower();
            var all = new[] { ".emi", ".cmi", ".efi", ".efi2", ".csv", ".elg" };
            var historyOnlyFiles = new[] { ".csv", ".elg" };
            var firmwareOnlyFiles = new[] { ".efi", ".efi2" };
            switch (window)
            {
                case WindowType.Main:
                    if (historyOnlyFiles.Contains(extension))
                    {
                        windowToUse = WindowType.History;
                    }

                    if (firmwareOnlyFiles.Contains(extension))
                    {
                        windowToUse = WindowType.Firmware;
                    }

                    return all.Contains(extension);
                case WindowType.History:
                    return historyOnlyFiles.Contains(extension);
                case WindowType.Firmware:
                    return firmwareOnlyFiles.Contains(extension);
                default:
                    return false;
            }
        }

        /// <summary>
        /// Only a drop of exactly one file is accepted. Several files, or data that is not a file
        /// drop, return false and leave file empty.
        /// </summary>
        public static bool CheckDragDropData(DragEventArgs e, WindowType windowSender, out string file, out WindowType windowToUse)
        {
            windowToUse = windowSender;
            file = string.Empty;
            if (e.Data.GetDataPresent(DataFormats.FileDrop))
            {
                var filenames = (string[])e.Data.GetData(DataFormats.FileDrop);
                if (filenames.Length == 1)
                {
                    var result = IsProperDropFile(filenames[0], windowSender, out windowToUse);
                    if (result)
                    {
                        file = filenames[0];
                    }

                    return result;
                }
            }

            return false;
        }

        #endregion Methods
    }
}
