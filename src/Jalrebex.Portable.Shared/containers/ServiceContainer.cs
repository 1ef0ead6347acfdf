/*
 * Process-wide registry that maps a type to a lazily built instance. Register stores a factory,
 * and Resolve runs it on the first request and returns the cached object after that. An
 * unregistered type throws.
 */
namespace Jalrebex.Portable.Shared.containers
{
    using System;
    using System.Collections.Generic;

    public static class ServiceContainer
    {
        private static readonly Dictionary<Type, Lazy<object>> services = new Dictionary<Type, Lazy<object>>();

        public static void Register<T>(Func<T> function)
        {
            // Registering again replaces the entry and discards any instance already built.
            services[typeof(T)] = new Lazy<object>(() => function());
        }

        public static T Resolve<T>()
        {
            return (T)Resolve(typeof(T));
        }

        private static object Resolve(Type type)
        {
            Lazy<object> service;
            if (services.TryGetValue(type, out service))
            {
                return service.Value;
            }
            throw new Exception("Service Not found!");
        }
    }
}
