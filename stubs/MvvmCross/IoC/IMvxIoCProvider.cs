// Stand-in for the MvvmCross library: the IoC container contract.
using System;
using System.Collections.Generic;

namespace MvvmCross.IoC
{
    public interface IMvxIoCProvider
    {
        /// <summary>Registers TTo for TFrom; every resolve constructs a new TTo.</summary>
        void RegisterType<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom;

        void RegisterSingleton<TInterface>(TInterface theObject)
            where TInterface : class;

        /// <summary>Registers a singleton that theConstructor creates on the first resolve.</summary>
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor)
            where TInterface : class;

        bool CanResolve<T>()
            where T : class;

        T Resolve<T>()
            where T : class;

        /// <summary>Returns a type that was registered as a singleton.</summary>
        T GetSingleton<T>()
            where T : class;

        /// <summary>Constructs T through its public constructor with the most parameters, each resolved from the container.</summary>
        T IoCConstruct<T>()
            where T : class;

        object IoCConstruct(Type type);

        /// <summary>As IoCConstruct&lt;T&gt;(), but a parameter whose name is a key of arguments takes that value.</summary>
        T IoCConstruct<T>(IDictionary<string, object> arguments)
            where T : class;

        /// <summary>As IoCConstruct&lt;T&gt;(), but the arguments fill, in order, the parameters whose type they fit.</summary>
        T IoCConstruct<T>(params object[] arguments)
            where T : class;
    }
}
