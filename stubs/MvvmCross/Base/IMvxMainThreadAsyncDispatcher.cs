// Stand-in for the MvvmCross library: runs work on the user interface thread.
using System;
using System.Threading.Tasks;

namespace MvvmCross.Base
{
    public interface IMvxMainThreadAsyncDispatcher
    {
        /// <summary>
        /// Runs action on the main thread. With maskExceptions an exception of action is traced
        /// and the returned task still succeeds; otherwise the task carries it.
        /// </summary>
        Task ExecuteOnMainThreadAsync(Action action, bool maskExceptions = true);

        Task ExecuteOnMainThreadAsync(Func<Task> action, bool maskExceptions = true);
    }
}
