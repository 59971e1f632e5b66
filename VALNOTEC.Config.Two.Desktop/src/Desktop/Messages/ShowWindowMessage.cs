using System.Windows;
using MvvmCross.Plugin.Messenger;
using VALNOTEC.Config.Two.Desktop.Utils;
using MvvmCross.Platforms.Wpf.Views;

namespace VALNOTEC.Config.Two.Desktop.Messages
{
    public class ShowWindowMessage : MvxMessage
    {
        public FrameworkElement FrameworkElement { get; }

        public ShowWindowMessage(object sender, FrameworkElement frameworkElement) : base(sender)
        {
            this.FrameworkElement = frameworkElement;
            // Creating the message also registers the element in OpenWindows; an element that is
            // not an MvxWindow is added as null.
            MainWindowHelper.OpenWindows.Add(frameworkElement as MvxWindow);
        }
    }
}
