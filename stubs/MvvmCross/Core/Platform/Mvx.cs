// Replacement for MvvmCross 5's Mvx (not served): the static door to the IoC container.
using System;
using System.Threading;
using MvvmCross.Platform.IoC;

namespace MvvmCross.Platform
{
    public static class Mvx
    {
        static MvxIoCProvider iocProvider;

        // Created on first use, so code that runs before the setup can register and resolve.
        public static MvxIoCProvider IocProvider
        {
            get
            {
                // Unlike MvvmCross 5, where Mvx reaches only the container that the setup has
                // created and calls made before then fail, this getter creates a container on the
                // spot when none has been set.
                if (iocProvider == null)
                {
                    Interlocked.CompareExchange(ref iocProvider, new MvxIoCProvider(), null);
                }
                return iocProvider;
            }
            set { iocProvider = value; }
        }

        public static T Resolve<T>() where T : class
        {
            return (T)IocProvider.Resolve(typeof(T));
        }

        public static bool TryResolve<T>(out T resolved) where T : class
        {
            var found = IocProvider.TryResolve(typeof(T), out var instance);
            resolved = instance as T;
            return found;
        }

        public static bool CanResolve<T>() where T : class
        {
            return IocProvider.CanResolve(typeof(T));
        }

        public static void RegisterSingleton<TInterface>(TInterface instance) where TInterface : class
        {
            IocProvider.RegisterSingleton(typeof(TInterface), instance);
        }

        public static void RegisterSingleton<TInterface>(Func<TInterface> constructor) where TInterface : class
        {
            IocProvider.RegisterLazySingleton(typeof(TInterface), constructor);
        }

        public static void RegisterType<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            IocProvider.RegisterType(typeof(TInterface), typeof(TType));
        }

        public static void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            IocProvider.RegisterLazySingleton(typeof(TInterface), () => IocProvider.IocConstruct(typeof(TType)));
        }

        public static void ConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
        {
            IocProvider.RegisterSingleton(typeof(TInterface), IocProvider.IocConstruct(typeof(TType)));
        }

        public static object IocConstruct(Type type)
        {
            return IocProvider.IocConstruct(type);
        }
    }
}
