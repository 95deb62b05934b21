// Replacement for MvvmCross 5's setup base (not served): the start-up steps, each a hook that a platform setup fills.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Platform.IoC;
using MvvmCross.Platform.Plugins;

namespace MvvmCross.Core.Platform
{
    public abstract class MvxSetup
    {
        // The IoC container already stands: Mvx creates it on first use.
        public virtual void Initialize()
        {
            // Unlike MvvmCross's setup, there are no steps for IoC, platform services or plugin
            // loading.
            InitializeFirstChance();
            InitializeBootstrapActions();
            InitializeApp();
            InitializeBindings();
            InitializeViewsContainer();
            InitializeViewDispatcher();
            InitializeLastChance();
        }

        protected virtual void InitializeFirstChance()
        {
        }

        // Runs every bootstrap action of the setup's assembly (the app's).
        protected virtual void InitializeBootstrapActions()
        {
            var actions = CreatableTypes().Where(t => typeof(IMvxBootstrapAction).IsAssignableFrom(t)).ToList();
            foreach (var type in actions)
            {
                ((IMvxBootstrapAction)Mvx.IocConstruct(type)).Run();
            }
        }

        protected abstract IMvxApplication CreateApp();

        protected virtual void InitializeApp()
        {
            var app = CreateApp();
            Mvx.RegisterSingleton(app);
            app.Initialize();
        }

        protected virtual void InitializeBindings()
        {
            var registry = new MvxTargetBindingFactoryRegistry();
            Mvx.RegisterSingleton<IMvxTargetBindingFactoryRegistry>(registry);
            FillTargetFactories(registry);
        }

        // The platform registers its controls' target bindings here, the app its own.
        protected virtual void FillTargetFactories(IMvxTargetBindingFactoryRegistry registry)
        {
        }

        // The platform registers how views are created for view models.
        protected virtual void InitializeViewsContainer()
        {
        }

        // The platform registers its IMvxViewDispatcher and IMvxMainThreadDispatcher.
        protected virtual void InitializeViewDispatcher()
        {
        }

        protected virtual void InitializeLastChance()
        {
        }

        protected IEnumerable<Type> CreatableTypes()
        {
            return GetType().Assembly.CreatableTypes();
        }
    }
}
