// Replacement for MvvmCross 5's IMvxMessenger (not served): publish and subscribe by message type.
using System;

namespace MvvmCross.Plugins.Messenger
{
    public interface IMvxMessenger
    {
        /// <summary>
        /// No weak-reference or tag options, unlike MvvmCross.
        /// </summary>
        MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage;

        void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage;

        void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
    }
}
