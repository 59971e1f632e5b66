// Stand-in for the MvvmCross library: the static entry point to the IoC container.
using MvvmCross.IoC;

namespace MvvmCross
{
    /// <summary>
    /// Holds the application's container. It is created on first use; MvxIoCProvider.Initialize()
    /// replaces it with a fresh, empty one.
    /// </summary>
    public static class Mvx
    {
        private static IMvxIoCProvider _ioCProvider;
        private static readonly object Lock = new object();

        public static IMvxIoCProvider IoCProvider
        {
            get
            {
                lock (Lock)
                {
                    return _ioCProvider ??= new MvxIoCProvider();
                }
            }
            internal set
            {
                lock (Lock)
                {
                    _ioCProvider = value;
                }
            }
        }
    }
}
