/*
 * Process-wide registry that maps a type to one instance, keyed by the exact T given. Registering
 * the same T again replaces the earlier instance. Resolving a T that was never registered throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Concurrent;

namespace Utilities
{
    public static class DependencyManager
    {
        private static readonly ConcurrentDictionary<Type, object> Instances = new ConcurrentDictionary<Type, object>();

        public static void Register<T>(T instance)
        {
            Instances[typeof(T)] = instance;
        }

        public static T Resolve<T>()
        {
            return (T)Instances[typeof(T)];
        }
    }
}
