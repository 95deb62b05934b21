// Replacement for MvvmCross 5's MvxTargetBinding (not served): the base of the platform's and the app's target bindings.
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// Subclasses override Dispose() itself, unlike MvvmCross, where target bindings override
    /// Dispose(bool isDisposing).
    /// </summary>
    public abstract class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target)
        {
            Target = target;
        }

        protected object Target { get; }

        public abstract Type TargetType { get; }

        public abstract void SetValue(object value);

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected void FireValueChanged(object newValue)
        {
            ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));
        }

        // Unhook the view's events here.
        public virtual void Dispose()
        {
        }
    }

    // A typed target binding: the value reaches SetValue already converted to TValue.
    public abstract class MvxTargetBinding<TTarget, TValue> : MvxTargetBinding where TTarget : class
    {
        protected MvxTargetBinding(TTarget target) : base(target)
        {
        }

        protected new TTarget Target => (TTarget)base.Target;

        public override Type TargetType => typeof(TValue);

        public override void SetValue(object value)
        {
            SetValue((TValue)MvxBindingReflection.ConvertTo(value, typeof(TValue)));
        }

        protected abstract void SetValue(TValue value);
    }
}
