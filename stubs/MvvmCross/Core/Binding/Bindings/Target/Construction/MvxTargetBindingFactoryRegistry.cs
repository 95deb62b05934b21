// Replacement for MvvmCross 5's target binding factory registry (not served): factories by (view type, name), then reflection.
using System;
using System.Collections.Generic;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        readonly Dictionary<(Type, string), Func<object, IMvxTargetBinding>> factories =
            new Dictionary<(Type, string), Func<object, IMvxTargetBinding>>();

        public void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> factory) where TTarget : class
        {
            factories[(typeof(TTarget), targetName)] = target => factory((TTarget)target);
        }

        public IMvxTargetBinding CreateBinding(object target, string targetName)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                if (factories.TryGetValue((type, targetName), out var factory))
                {
                    return factory(target);
                }
            }
            var property = MvxBindingReflection.FindProperty(target.GetType(), targetName);
            if (property != null)
            {
                return new MvxPropertyInfoTargetBinding(target, property);
            }
            var eventInfo = target.GetType().GetEvent(targetName);
            return eventInfo == null ? null : new MvxEventNameTargetBinding(target, eventInfo);
        }
    }
}
