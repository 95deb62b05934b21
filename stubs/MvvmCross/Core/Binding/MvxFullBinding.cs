// Replacement for MvvmCross 5's full binding (not served): joins a source path to a target binding, both ways.
using System;
using System.Globalization;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Platform.Converters;

namespace MvvmCross.Binding
{
    public class MvxFullBinding : IDisposable
    {
        readonly IMvxTargetBinding target;
        readonly MvxSourcePath source;
        readonly IMvxValueConverter converter;
        readonly object converterParameter;
        bool updatingTarget;

        public MvxFullBinding(IMvxTargetBinding target, string sourcePath, IMvxValueConverter converter, object converterParameter)
        {
            this.target = target;
            this.converter = converter;
            this.converterParameter = converterParameter;
            source = new MvxSourcePath(sourcePath);
            source.Changed += (sender, e) => UpdateTarget();
            target.ValueChanged += OnTargetValueChanged;
        }

        public object DataContext
        {
            get { return source.DataContext; }
            set { source.DataContext = value; }
        }

        public void Dispose()
        {
            target.ValueChanged -= OnTargetValueChanged;
            target.Dispose();
            source.Dispose();
        }

        void UpdateTarget()
        {
            // An unresolved path leaves the target unchanged here; MvvmCross sets its fallback
            // value instead.
            if (!source.TryGetValue(out var value))
            {
                return;
            }
            if (converter != null)
            {
                value = converter.Convert(value, target.TargetType, converterParameter, CultureInfo.CurrentUICulture);
            }
            updatingTarget = true;
            try
            {
                target.SetValue(value);
            }
            finally
            {
                updatingTarget = false;
            }
        }

        void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            // Here every target change reaches the source; MvvmCross does so only in two-way and
            // one-way-to-source modes.
            if (updatingTarget)
            {
                return;
            }
            var value = e.Value;
            if (converter != null)
            {
                value = converter.ConvertBack(value, source.ValueType, converterParameter, CultureInfo.CurrentUICulture);
            }
            source.SetValue(value);
        }
    }
}
