// Replacement for MvvmCross 5's IMvxMainThreadDispatcher (not served): the platform's door to its UI thread.
using System;

namespace MvvmCross.Platform
{
    public interface IMvxMainThreadDispatcher
    {
        // Runs the action on the main thread: inline when already there, else posted to it.
        void RequestMainThreadAction(Action action);
    }

    internal static class MvxMainThread
    {
        // Through the registered dispatcher, or inline when the platform registered none.
        internal static void Run(Action action)
        {
            if (Mvx.TryResolve<IMvxMainThreadDispatcher>(out var dispatcher))
            {
                dispatcher.RequestMainThreadAction(action);
            }
            else
            {
                action();
            }
        }
    }
}
