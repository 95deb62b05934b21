// Replacement for MvvmCross 5's IoC provider (not served): registrations, resolution and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace MvvmCross.Platform.IoC
{
    public class MvxIoCProvider
    {
        readonly Dictionary<Type, Func<object>> resolvers = new Dictionary<Type, Func<object>>();

        public bool CanResolve(Type type)
        {
            lock (resolvers)
            {
                return resolvers.ContainsKey(type);
            }
        }

        public bool TryResolve(Type type, out object resolved)
        {
            Func<object> resolver;
            lock (resolvers)
            {
                resolvers.TryGetValue(type, out resolver);
            }
            resolved = resolver?.Invoke();
            return resolver != null;
        }

        public object Resolve(Type type)
        {
            if (TryResolve(type, out var resolved))
            {
                return resolved;
            }
            // An unregistered type throws InvalidOperationException in this stub, where MvvmCross
            // throws its own MvxIoCResolveException.
            throw new InvalidOperationException($"Nothing is registered for {type.FullName}");
        }

        public void RegisterSingleton(Type type, object instance)
        {
            Register(type, () => instance);
        }

        public void RegisterLazySingleton(Type type, Func<object> constructor)
        {
            var instance = new Lazy<object>(constructor);
            Register(type, () => instance.Value);
        }

        // A dynamic type: every resolution constructs a new instance.
        public void RegisterType(Type type, Type implementation)
        {
            Register(type, () => IocConstruct(implementation));
        }

        void Register(Type type, Func<object> resolver)
        {
            lock (resolvers)
            {
                resolvers[type] = resolver;
            }
        }

        // Uses the public constructor with the most parameters that all resolve.
        public object IocConstruct(Type type)
        {
            var constructor = type.GetConstructors()
                .OrderByDescending(c => c.GetParameters().Length)
                .FirstOrDefault(c => c.GetParameters().All(p => CanResolve(p.ParameterType)));
            if (constructor == null)
            {
                throw new InvalidOperationException($"No constructor of {type.FullName} has parameters that all resolve");
            }
            var arguments = constructor.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray();
            return constructor.Invoke(arguments);
        }
    }
}
