/*
 * Wraps a single, lazily created Unity container behind static helpers for registering and
 * resolving services. Resolve falls back to TryRegister, which registers on demand the first
 * matching implementation from a list passed in earlier through RegisterTypes. That list must
 * therefore be set before Resolve is called for any interface that was not registered explicitly.
 */
using System;
using Unity;
using Unity.Lifetime;
using MvvmCross.Platform.Plugins;
using System.Collections.Generic;
using MvvmCross.Platform.IoC;
using System.Linq;
using ServiceTypeAndImplementationTypePair = MvvmCross.Platform.IoC.MvxTypeExtensions.ServiceTypeAndImplementationTypePair;

namespace CraftNative.Core.Models
{
	public class CDI 
	{
		#region Instance and Container

		static CDI instance = null;

		public UnityContainer Container { get; private set; } 

		private CDI ()
		{
			this.Container = new UnityContainer ();
		}

		/// <summary>
		/// Every static helper goes through this property, so the container is created on first use
		/// of any of them.
		/// </summary>
		public static CDI Instance
		{
			get
			{
				if (instance == null)
					instance = new CDI ();
				return instance;
			}
		}

		#endregion //Instance and Container

		#region Register

		public static void RegisterType<TInterface, TType> () where TInterface:class where TType : class, TInterface
		{
			Instance.Container.RegisterType<TInterface, TType> ();
		}

		/// <summary>
		/// ContainerControlledLifetimeManager makes the container return one shared instance of
		/// TType for every resolve.
		/// </summary>
		public static void RegisterType<TInterface, TType> (ContainerControlledLifetimeManager cclm) where TInterface:class where TType : class, TInterface
		{
			Instance.Container.RegisterType<TInterface, TType> (cclm);
		}

		public static void RegisterInstance<TInterface> (TInterface instance) where TInterface : class
		{
			Instance.Container.RegisterInstance<TInterface> (instance);
		}

		public static bool IsRegistered (Type type)
		{
			return Instance.Container.IsRegistered (type);
		}

		public static bool IsRegistered<T> ()
		{
			return Instance.Container.IsRegistered<T> ();
		}

		#endregion //Register


		/// <summary>
		/// An interface that is not yet registered is first registered from the cached list.
		/// Whether that succeeds is ignored, and the container then resolves as it would with no
		/// registration.
		/// </summary>
		public static TInterface Resolve<TInterface> () where TInterface : class
		{
			if (!IsRegistered<TInterface> ())
			{
				TryRegister<TInterface> ();
			}

			return Instance.Container.Resolve<TInterface> ();
		}

		public static void RegisterTypes(IEnumerable<ServiceTypeAndImplementationTypePair> types)
		{
			Instance.cachedTypes = types;
		}

		/// <summary>
		/// Takes the first cached pair whose service types include TInterface, so when several
		/// pairs match, the earlier one in the list wins. The registration has no lifetime manager,
		/// which in Unity gives a new object on each resolve. Returns false when no pair matches.
		/// </summary>
		public static bool TryRegister<TInterface>()
		{
			var interfaceType = typeof(TInterface);

			var pair = Instance.cachedTypes.FirstOrDefault(t => t.ServiceTypes.Contains(interfaceType));

			if (pair == null)
				return false;

			Instance.Container.RegisterType(interfaceType, pair.ImplementationType);
			return true;
		}


		/// <summary>
		/// Set only by RegisterTypes and read by TryRegister. Until it is set, FirstOrDefault is
		/// called on null and throws ArgumentNullException.
		/// </summary>
		IEnumerable<ServiceTypeAndImplementationTypePair> cachedTypes;

	}
}
