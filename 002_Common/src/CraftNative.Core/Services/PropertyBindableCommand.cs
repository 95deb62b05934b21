using System;
using System.ComponentModel;
using System.Linq;
using MvvmCross.Commands;

namespace CraftNative.Core.Services
{
    // A command whose CanExecute is raised again when the named properties of a view model change.
    public class PropertyBindableCommand<T> : MvxCommand<T>, INotifyPropertyChanged
    {
        public PropertyBindableCommand(Action<T> execute, Func<T, bool> canExecute = null) : base(execute, canExecute)
        {
            CanExecuteChanged += (sender, e) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Executable)));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        // CanExecute without a parameter, for the views that bind a control's Enabled to it.
        public bool Executable => CanExecute(null);

        // With no names, any property change raises it.
        public PropertyBindableCommand<T> ObservesProperties(INotifyPropertyChanged source, params string[] propertyNames)
        {
            source.PropertyChanged += (sender, e) =>
            {
                if (propertyNames.Length == 0 || string.IsNullOrEmpty(e.PropertyName) || propertyNames.Contains(e.PropertyName))
                {
                    RaiseCanExecuteChanged();
                }
            };
            return this;
        }
    }

    public class PropertyBindableCommand : PropertyBindableCommand<object>
    {
        public PropertyBindableCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }
    }
}
