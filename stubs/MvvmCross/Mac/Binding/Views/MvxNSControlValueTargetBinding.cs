// Replacement for MvvmCross 5's Mac control bindings (not served): a control's value, set from the view model and sent back when the control's event tells of the user's change.
using System;
using System.Reflection;
using AppKit;
using MvvmCross.Binding.Bindings.Target;

namespace MvvmCross.Mac.Binding.Views
{
    public class MvxNSControlValueTargetBinding<TControl, TValue> : MvxTargetBinding<TControl, TValue> where TControl : NSControl
    {
        readonly EventInfo changeEvent;
        readonly Func<TControl, TValue> getValue;
        readonly Action<TControl, TValue> setValue;

        public MvxNSControlValueTargetBinding(TControl control, string changeEventName, Func<TControl, TValue> getValue, Action<TControl, TValue> setValue) : base(control)
        {
            changeEvent = typeof(TControl).GetEvent(changeEventName);
            this.getValue = getValue;
            this.setValue = setValue;
            changeEvent.AddEventHandler(control, (EventHandler)OnChanged);
        }

        protected override void SetValue(TValue value)
        {
            setValue(Target, value);
        }

        public override void Dispose()
        {
            changeEvent.RemoveEventHandler(Target, (EventHandler)OnChanged);
        }

        void OnChanged(object sender, EventArgs e)
        {
            FireValueChanged(getValue(Target));
        }
    }
}
