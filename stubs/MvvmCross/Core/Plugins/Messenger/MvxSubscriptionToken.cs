// Replacement for MvvmCross 5's MvxSubscriptionToken (not served): disposing it ends the subscription.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public sealed class MvxSubscriptionToken : IDisposable
    {
        readonly Action unsubscribe;

        internal MvxSubscriptionToken(Action unsubscribe)
        {
            this.unsubscribe = unsubscribe;
        }

        public void Dispose()
        {
            unsubscribe();
        }
    }
}
