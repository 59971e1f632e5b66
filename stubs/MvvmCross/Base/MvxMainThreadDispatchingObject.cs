// Stand-in for the MvvmCross library: base of objects that hand work to the main thread.
namespace MvvmCross.Base
{
    public abstract class MvxMainThreadDispatchingObject
    {
        /// <summary>
        /// The IMvxMainThreadAsyncDispatcher registered in Mvx.IoCProvider at the time of use, or
        /// the default one that runs on the calling thread.
        /// </summary>
        protected IMvxMainThreadAsyncDispatcher AsyncDispatcher => MvxMainThreadAsyncDispatcher.Current;
    }
}
