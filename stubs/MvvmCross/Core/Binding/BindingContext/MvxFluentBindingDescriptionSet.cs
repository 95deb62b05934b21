// Replacement for MvvmCross 5's fluent binding set (not served): collects bindings and applies them to the owner's context.
using System;
using System.Collections.Generic;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> where TOwningTarget : class, IMvxBindingContextOwner
    {
        readonly TOwningTarget owner;
        readonly List<Func<IMvxTargetBindingFactoryRegistry, MvxFullBinding>> descriptions =
            new List<Func<IMvxTargetBindingFactoryRegistry, MvxFullBinding>>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            this.owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget target) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(target);
            descriptions.Add(description.CreateBinding);
            return description;
        }

        public void Apply()
        {
            // With no registry registered, the stub falls back to an empty one, so only plain
            // properties and events bind; MvvmCross itself needs its binding setup to have run.
            if (!Mvx.TryResolve<IMvxTargetBindingFactoryRegistry>(out var registry))
            {
                registry = new MvxTargetBindingFactoryRegistry();
            }
            foreach (var create in descriptions)
            {
                var binding = create(registry);
                if (binding != null)
                {
                    owner.BindingContext.Add(binding);
                }
            }
            descriptions.Clear();
        }
    }
}
