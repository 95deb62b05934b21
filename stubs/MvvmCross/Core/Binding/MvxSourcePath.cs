// Replacement for MvvmCross 5's source steps (not served): follows a property path from the data context and watches each step.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace MvvmCross.Binding
{
    public class MvxSourcePath : IDisposable
    {
        readonly string[] names;
        readonly List<Action> unhooks = new List<Action>();
        object dataContext;
        object leafOwner;
        PropertyInfo leafProperty;

        public MvxSourcePath(string path)
        {
            // Only dotted property names are followed here. A step such as Items[0] is looked up
            // as a property of that name and is not found, and an empty path finds nothing,
            // whereas MvvmCross reads indexers and binds an empty path to the data context itself.
            names = path.Split('.');
        }

        public event EventHandler Changed;

        public object DataContext
        {
            get { return dataContext; }
            set
            {
                dataContext = value;
                Follow();
                Changed?.Invoke(this, EventArgs.Empty);
            }
        }

        public Type ValueType => leafProperty?.PropertyType ?? typeof(object);

        public bool TryGetValue(out object value)
        {
            value = leafProperty?.GetValue(leafOwner);
            return leafProperty != null;
        }

        public void SetValue(object value)
        {
            if (leafProperty?.GetSetMethod() != null)
            {
                leafProperty.SetValue(leafOwner, MvxBindingReflection.ConvertTo(value, leafProperty.PropertyType));
            }
        }

        public void Dispose()
        {
            Unhook();
        }

        // Hooks every object along the path, so that a change at any step is seen.
        void Follow()
        {
            Unhook();
            leafOwner = null;
            leafProperty = null;
            var current = dataContext;
            for (var i = 0; i < names.Length && current != null; i++)
            {
                Hook(current, i);
                var property = MvxBindingReflection.FindProperty(current.GetType(), names[i]);
                if (property == null)
                {
                    Console.Error.WriteLine($"MvxBind: {current.GetType().Name} has no property {names[i]}");
                    return;
                }
                if (i == names.Length - 1)
                {
                    leafOwner = current;
                    leafProperty = property;
                }
                else
                {
                    current = property.GetValue(current);
                }
            }
        }

        void Hook(object step, int index)
        {
            if (step is INotifyPropertyChanged notifying)
            {
                PropertyChangedEventHandler handler = (sender, e) => OnStepChanged(index, e.PropertyName);
                notifying.PropertyChanged += handler;
                unhooks.Add(() => notifying.PropertyChanged -= handler);
            }
        }

        void OnStepChanged(int index, string propertyName)
        {
            if (!string.IsNullOrEmpty(propertyName) && propertyName != names[index])
            {
                return;
            }
            if (index < names.Length - 1)
            {
                Follow();
            }
            Changed?.Invoke(this, EventArgs.Empty);
        }

        void Unhook()
        {
            foreach (var unhook in unhooks)
            {
                unhook();
            }
            unhooks.Clear();
        }
    }
}
