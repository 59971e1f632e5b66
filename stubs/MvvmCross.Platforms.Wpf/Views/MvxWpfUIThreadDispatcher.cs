// Stand-in for the MvvmCross.Platforms.Wpf package: runs work on the WPF dispatcher's thread.
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows.Threading;
using MvvmCross.Base;

namespace MvvmCross.Platforms.Wpf.Views
{
    /// <summary>
    /// Runs the work at once on the dispatcher's thread, else queues it there.
    /// </summary>
    public class MvxWpfUIThreadDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public MvxWpfUIThreadDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            return ExecuteOnMainThreadAsync(() =>
            {
                action();
                return Task.CompletedTask;
            }, maskExceptions);
        }

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                if (_dispatcher.CheckAccess())
                {
                    await action();
                }
                else
                {
                    await _dispatcher.InvokeAsync(action).Task.Unwrap();
                }
            }
            catch (Exception exception) when (maskExceptions)
            {
                // This stub writes masked exceptions to Trace, not to the MvvmCross logging.
                Trace.TraceError("Masked exception on the main thread: {0}", exception);
            }
        }
    }
}
