using System;
using System.Collections.Generic;
using Atto.Services;

namespace Atto
{
    /// <summary>
    /// The service locator: one registry of instances, keyed by the type they are registered under.
    /// The start registers every service; the rest of the game only asks for them.
    /// </summary>
    public static class Core
    {
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public static ILogService Log { get; } = new UnityLogService();

        /// <summary>
        /// Registering a type again replaces the earlier instance.
        /// </summary>
        public static void Register<T>(T instance)
        {
            services[typeof(T)] = instance;
        }

        /// <summary>
        /// Throws when nothing is registered under T, so a missing registration shows at once.
        /// </summary>
        public static T Get<T>()
        {
            if (services.TryGetValue(typeof(T), out var service))
                return (T)service;

            throw new InvalidOperationException($"No service registered for {typeof(T).Name}.");
        }

        /// <summary>
        /// Forgets every registered service, so that a new start registers its own.
        /// </summary>
        public static void Clear()
        {
            services.Clear();
        }
    }
}
