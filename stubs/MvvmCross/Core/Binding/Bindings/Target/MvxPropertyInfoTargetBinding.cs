// Replacement for MvvmCross 5's property target binding (not served): sets a view property by reflection.
using System;
using System.Reflection;

namespace MvvmCross.Binding.Bindings.Target
{
    public class MvxPropertyInfoTargetBinding : MvxTargetBinding
    {
        readonly PropertyInfo property;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            this.property = property;
        }

        public override Type TargetType => property.PropertyType;

        public override void SetValue(object value)
        {
            property.SetValue(Target, MvxBindingReflection.ConvertTo(value, property.PropertyType));
        }
    }
}
