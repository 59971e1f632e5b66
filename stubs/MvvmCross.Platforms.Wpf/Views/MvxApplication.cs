// Stand-in for the MvvmCross.Platforms.Wpf package: the WPF application that runs the setup.
using System.Windows;
using MvvmCross.Platforms.Wpf.Core;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// When its main window (an MvxWindow) is initialized, builds the application's setup (the one
    /// subclass of MvxWpfSetup in the application's assembly), runs it with the main window as
    /// root, and starts the application.
    /// </summary>
    public abstract class MvxApplication : System.Windows.Application
    {
        private MvxWpfSetup _setup;

        public virtual void ApplicationInitialized()
        {
            if (MainWindow == null || _setup != null)
            {
                return;
            }

            _setup = MvxWpfSetup.Create(GetType().Assembly);
            _setup.Initialize(Dispatcher, MainWindow);
            _setup.Start();
        }
    }
}
