// Replacement for MvvmCross 5's IMvxTargetBinding (not served): the view side of a binding.
using System;

namespace MvvmCross.Binding.Bindings.Target
{
    /// <summary>
    /// No DefaultMode or SubscribeToEvents here, unlike MvvmCross.
    /// </summary>
    public interface IMvxTargetBinding : IDisposable
    {
        Type TargetType { get; }

        void SetValue(object value);

        // Raised when the user changes the value in the view; the binding pushes it to the source.
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value)
        {
            Value = value;
        }

        public object Value { get; }
    }
}
