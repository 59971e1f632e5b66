// Stand-in for the MvvmCross library: registration helpers of the IoC container.
namespace MvvmCross.IoC
{
    public static class MvxIoCContainerExtensions
    {
        /// <summary>
        /// Registers TType for TInterface as a singleton that is constructed (with constructor
        /// injection) on the first resolve.
        /// </summary>
        public static void LazyConstructAndRegisterSingleton<TInterface, TType>(this IMvxIoCProvider ioc)
            where TInterface : class
            where TType : class, TInterface
        {
            ioc.RegisterSingleton<TInterface>(() => ioc.IoCConstruct<TType>());
        }
    }
}
