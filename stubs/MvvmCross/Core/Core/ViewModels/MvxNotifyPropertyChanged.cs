// Replacement for MvvmCross 5's MvxNotifyPropertyChanged (not served): change notification, raised on the main thread.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using MvvmCross.Platform;

namespace MvvmCross.Core.ViewModels
{
    public abstract class MvxNotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            RaisePropertyChanged(MvxExpressions.PropertyName(property));
        }

        public void RaisePropertyChanged(string whichProperty)
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(whichProperty));
        }

        // An empty property name tells the listeners that every property may have changed.
        public void RaiseAllPropertiesChanged()
        {
            RaisePropertyChanged(new PropertyChangedEventArgs(string.Empty));
        }

        public virtual void RaisePropertyChanged(PropertyChangedEventArgs changedArgs)
        {
            // Always goes through MvxMainThread, with no
            // ShouldAlwaysRaiseInpcOnUserInterfaceThread switch as in MvvmCross.
            MvxMainThread.Run(() => PropertyChanged?.Invoke(this, changedArgs));
        }
    }
}
