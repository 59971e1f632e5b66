// Stand-in for the MvvmCross library: the dispatcher used when no platform one is registered.
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    /// <summary>
    /// Treats the calling thread as the main thread and runs the work directly on it. A platform
    /// shell registers its own IMvxMainThreadAsyncDispatcher in Mvx.IoCProvider instead.
    /// </summary>
    public class MvxMainThreadAsyncDispatcher : IMvxMainThreadAsyncDispatcher
    {
        private static readonly IMvxMainThreadAsyncDispatcher Default = new MvxMainThreadAsyncDispatcher();

        /// <summary>
        /// The dispatcher registered in Mvx.IoCProvider, else the default one.
        /// </summary>
        internal static IMvxMainThreadAsyncDispatcher Current =>
            Mvx.IoCProvider.CanResolve<IMvxMainThreadAsyncDispatcher>()
                ? Mvx.IoCProvider.Resolve<IMvxMainThreadAsyncDispatcher>()
                : Default;

        public Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true)
        {
            try
            {
                action();
                return Task.CompletedTask;
            }
            catch (Exception exception) when (maskExceptions)
            {
                Trace.TraceError("Masked exception on the main thread: {0}", exception);
                return Task.CompletedTask;
            }
            catch (Exception exception)
            {
                return Task.FromException(exception);
            }
        }

        public async Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true)
        {
            try
            {
                await action();
            }
            catch (Exception exception) when (maskExceptions)
            {
                Trace.TraceError("Masked exception on the main thread: {0}", exception);
            }
        }
    }
}
