// Replacement for MvvmCross 5's MvxTypeExtensions (not served): picks an assembly's types and registers them by their interfaces.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MvvmCross.Platform.IoC
{
    public static class MvxTypeExtensions
    {
        public class ServiceTypeAndImplementationTypePair
        {
            public ServiceTypeAndImplementationTypePair(List<Type> serviceTypes, Type implementationType)
            {
                ServiceTypes = serviceTypes;
                ImplementationType = implementationType;
            }

            public List<Type> ServiceTypes { get; }

            public Type ImplementationType { get; }
        }

        // Non-abstract public or internal classes that have a public constructor.
        public static IEnumerable<Type> CreatableTypes(this Assembly assembly)
        {
            // assembly.GetTypes() throws here if any type fails to load, while MvvmCross's version
            // catches the load error and keeps the types that did load.
            return assembly.GetTypes().Where(t => t.IsClass && !t.IsAbstract && !t.ContainsGenericParameters
                && (t.IsPublic || t.IsNotPublic || t.IsNestedPublic || t.IsNestedAssembly)
                && t.GetConstructors().Length > 0);
        }

        public static IEnumerable<Type> EndingWith(this IEnumerable<Type> types, string suffix)
        {
            return types.Where(t => t.Name.EndsWith(suffix, StringComparison.Ordinal));
        }

        public static IEnumerable<ServiceTypeAndImplementationTypePair> AsInterfaces(this IEnumerable<Type> types)
        {
            return types.Select(t => new ServiceTypeAndImplementationTypePair(t.GetInterfaces().ToList(), t));
        }

        public static void RegisterAsDynamic(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.IocProvider.RegisterType(serviceType, pair.ImplementationType);
                }
            }
        }

        // One instance per implementation, shared by all of its interfaces, made when first resolved.
        public static void RegisterAsLazySingleton(this IEnumerable<ServiceTypeAndImplementationTypePair> pairs)
        {
            foreach (var pair in pairs)
            {
                var implementation = pair.ImplementationType;
                var instance = new Lazy<object>(() => Mvx.IocProvider.IocConstruct(implementation));
                foreach (var serviceType in pair.ServiceTypes)
                {
                    Mvx.IocProvider.RegisterLazySingleton(serviceType, () => instance.Value);
                }
            }
        }
    }
}
