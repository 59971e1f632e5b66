// Stand-in for the MvvmCross library: the IoC container.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.IoC
{
    /// <summary>
    /// A container keyed by the registered type. A later registration of a type replaces the
    /// earlier one.
    /// </summary>
    public class MvxIoCProvider : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Registration> _registrations = new Dictionary<Type, Registration>();

        /// <summary>
        /// Creates an empty container and makes it Mvx.IoCProvider.
        /// </summary>
        public static IMvxIoCProvider Initialize()
        {
            // This stub always makes a fresh, empty container and installs it, unlike MvvmCross,
            // whose Initialize returns the existing instance when one has been created.
            var provider = new MvxIoCProvider();
            Mvx.IoCProvider = provider;
            return provider;
        }

        public void RegisterType<TFrom, TTo>()
            where TFrom : class
            where TTo : class, TFrom
        {
            Register(typeof(TFrom), new Registration(() => IoCConstruct(typeof(TTo)), false));
        }

        public void RegisterSingleton<TInterface>(TInterface theObject)
            where TInterface : class
        {
            Register(typeof(TInterface), new Registration(() => theObject, true));
        }

        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor)
            where TInterface : class
        {
            var singleton = new LazySingleton(typeof(TInterface), () => theConstructor());
            Register(typeof(TInterface), new Registration(singleton.Get, true));
        }

        public bool CanResolve<T>()
            where T : class
        {
            return CanResolve(typeof(T));
        }

        private bool CanResolve(Type type)
        {
            lock (_registrations)
            {
                return _registrations.ContainsKey(type);
            }
        }

        public T Resolve<T>()
            where T : class
        {
            return (T)Resolve(typeof(T));
        }

        private object Resolve(Type type)
        {
            return Find(type).Create();
        }

        public T GetSingleton<T>()
            where T : class
        {
            var registration = Find(typeof(T));
            if (!registration.IsSingleton)
            {
                // This stub throws InvalidOperationException here, where MvvmCross throws its
                // MvxIoCResolveException.
                throw new InvalidOperationException($"{typeof(T).FullName} is not registered as a singleton");
            }

            return (T)registration.Create();
        }

        public T IoCConstruct<T>()
            where T : class
        {
            return (T)IoCConstruct(typeof(T));
        }

        public object IoCConstruct(Type type)
        {
            return Construct(type, Array.Empty<object>());
        }

        public T IoCConstruct<T>(IDictionary<string, object> arguments)
            where T : class
        {
            var constructor = Constructors(typeof(T)).First();
            var values = constructor.GetParameters()
                .Select(p => arguments.TryGetValue(p.Name, out var value) ? value : ResolveParameter(typeof(T), p))
                .ToArray();
            return (T)constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
        }

        public T IoCConstruct<T>(params object[] arguments)
            where T : class
        {
            return (T)Construct(typeof(T), arguments);
        }

        /// <summary>
        /// Uses the constructor with the most parameters that takes every argument, in order, each
        /// into the next parameter whose type it fits; the other parameters are resolved.
        /// </summary>
        private object Construct(Type type, object[] arguments)
        {
            foreach (var constructor in Constructors(type))
            {
                var parameters = constructor.GetParameters();
                var values = new object[parameters.Length];
                var taken = new bool[parameters.Length];
                var next = 0;
                for (var i = 0; i < parameters.Length && next < arguments.Length; i++)
                {
                    if (Fits(parameters[i].ParameterType, arguments[next]))
                    {
                        values[i] = arguments[next++];
                        taken[i] = true;
                    }
                }

                if (next < arguments.Length)
                {
                    continue;
                }

                for (var i = 0; i < parameters.Length; i++)
                {
                    if (!taken[i])
                    {
                        values[i] = ResolveParameter(type, parameters[i]);
                    }
                }

                return constructor.Invoke(BindingFlags.DoNotWrapExceptions, null, values, null);
            }

            throw new InvalidOperationException($"{type.FullName} has no public constructor that takes {arguments.Length} given argument(s)");
        }

        private static IEnumerable<ConstructorInfo> Constructors(Type type)
        {
            var constructors = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).ToList();
            if (constructors.Count == 0)
            {
                throw new InvalidOperationException($"{type.FullName} has no public constructor");
            }

            return constructors;
        }

        private static bool Fits(Type parameterType, object argument)
        {
            return argument == null
                ? !parameterType.IsValueType || Nullable.GetUnderlyingType(parameterType) != null
                : parameterType.IsInstanceOfType(argument);
        }

        private object ResolveParameter(Type type, ParameterInfo parameter)
        {
            if (CanResolve(parameter.ParameterType))
            {
                return Resolve(parameter.ParameterType);
            }

            if (parameter.HasDefaultValue)
            {
                return parameter.DefaultValue;
            }

            throw new InvalidOperationException(
                $"Cannot construct {type.FullName}: parameter '{parameter.Name}' of type {parameter.ParameterType.FullName} is not registered");
        }

        private void Register(Type type, Registration registration)
        {
            lock (_registrations)
            {
                _registrations[type] = registration;
            }
        }

        private Registration Find(Type type)
        {
            lock (_registrations)
            {
                if (_registrations.TryGetValue(type, out var registration))
                {
                    return registration;
                }
            }

            // Resolving an unregistered type throws InvalidOperationException in this stub, where
            // MvvmCross throws MvxIoCResolveException.
            throw new InvalidOperationException($"{type.FullName} is not registered");
        }

        private sealed record Registration(Func<object> Create, bool IsSingleton);

        /// <summary>
        /// Creates the instance once, on the first Get; a failed creation is tried again on the
        /// next Get, and a type that needs itself while it is being created is reported.
        /// </summary>
        private sealed class LazySingleton
        {
            private readonly Type _type;
            private readonly Func<object> _create;
            private object _instance;
            private bool _creating;

            public LazySingleton(Type type, Func<object> create)
            {
                _type = type;
                _create = create;
            }

            public object Get()
            {
                lock (this)
                {
                    if (_instance != null)
                    {
                        return _instance;
                    }

                    if (_creating)
                    {
                        throw new InvalidOperationException($"{_type.FullName} depends on itself");
                    }

                    _creating = true;
                    try
                    {
                        return _instance = _create();
                    }
                    finally
                    {
                        _creating = false;
                    }
                }
            }
        }
    }
}
