/*
 * Carries the element being closed to the close handler, and its constructor takes that window out
 * of the shared open-window list.
 */
using System.Windows;
using VALNOTEC.Config.Two.Desktop.Utils;
using MvvmCross.Platforms.Wpf.Views;
using MvvmCross.Plugin.Messenger;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
    /// <summary>
    /// Сообщение о закрытии окна
    /// </summary>
    public class CloseWindowMessage : MvxMessage
    {
        /// <summary>
        /// закрываемое окно
        /// </summary>
        public FrameworkElement FrameworkElement { get; }

        public CloseWindowMessage(object sender, FrameworkElement frameworkElement) : base(sender)
        {
            FrameworkElement = frameworkElement;
            // This runs when the message is created, so the removal happens before any subscriber
            // receives it.
            MainWindowHelper.OpenWindows.Remove(frameworkElement as MvxWindow);
        }
    }
}
