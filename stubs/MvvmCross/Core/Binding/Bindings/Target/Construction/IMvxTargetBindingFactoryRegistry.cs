// Replacement for MvvmCross 5's IMvxTargetBindingFactoryRegistry (not served): custom target bindings by view type and name.
using System;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterCustomBindingFactory<TTarget>(string targetName, Func<TTarget, IMvxTargetBinding> factory) where TTarget : class;

        // The binding for that view and name: a registered factory first, else its property or event; null when none.
        IMvxTargetBinding CreateBinding(object target, string targetName);
    }
}
