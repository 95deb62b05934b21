// Replacement for MvvmCross 5's fluent binding description (not served): Bind(target).For(...).To(...).WithConversion(...).
using System;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding.BindingContext
{
    public class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        readonly TTarget target;
        string targetName;
        string sourcePath;
        IMvxValueConverter converter;
        object converterParameter;

        public MvxFluentBindingDescription(TTarget target)
        {
            this.target = target;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(string targetPropertyName)
        {
            targetName = targetPropertyName;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            return For(MvxExpressions.PropertyPath(targetProperty));
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(string sourcePropertyPath)
        {
            sourcePath = sourcePropertyPath;
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            return To(MvxExpressions.PropertyPath(sourceProperty));
        }

        public MvxFluentBindingDescription<TTarget, TSource> WithConversion(IMvxValueConverter converter, object converterParameter = null)
        {
            this.converter = converter;
            this.converterParameter = converterParameter;
            return this;
        }

        internal MvxFullBinding CreateBinding(IMvxTargetBindingFactoryRegistry registry)
        {
            var targetBinding = registry.CreateBinding(target, targetName);
            if (targetBinding == null)
            {
                Console.Error.WriteLine($"MvxBind: {target.GetType().Name} has no property or event {targetName}");
                return null;
            }
            return new MvxFullBinding(targetBinding, sourcePath, converter, converterParameter);
        }
    }
}
