// Replacement for MvvmCross 5's MvxCommand and MvxCommand<T> (not served): commands over delegates.
using System;
using MvvmCross.Platform;

namespace MvvmCross.Commands
{
    public class MvxCommand<T> : IMvxCommand
    {
        readonly Action<T> execute;
        readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(Cast(parameter));
        }

        public bool CanExecute()
        {
            return CanExecute(null);
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                execute(Cast(parameter));
            }
        }

        public void Execute()
        {
            Execute(null);
        }

        public void RaiseCanExecuteChanged()
        {
            MvxMainThread.Run(() => CanExecuteChanged?.Invoke(this, EventArgs.Empty));
        }

        static T Cast(object parameter)
        {
            // A parameter of another type gives default(T) here, where MvvmCross's cast throws.
            return parameter is T value ? value : default(T);
        }
    }

    public class MvxCommand : MvxCommand<object>
    {
        public MvxCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }
    }
}
