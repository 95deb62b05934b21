// Replacement for MvvmCross 5's messenger hub (not served): delivers each message to the subscribers of its type.
using System;
using System.Collections.Generic;
using System.Linq;
using MvvmCross.Platform;

namespace MvvmCross.Plugins.Messenger
{
    public class MvxMessengerHub : IMvxMessenger
    {
        readonly Dictionary<Type, Dictionary<MvxSubscriptionToken, Action<MvxMessage>>> subscriptions =
            new Dictionary<Type, Dictionary<MvxSubscriptionToken, Action<MvxMessage>>>();

        public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            // The delivery action is held strongly in this stub until its token is disposed;
            // MvvmCross holds subscriptions weakly by default, so there a dropped token can end
            // delivery.
            return Add(typeof(TMessage), message => deliveryAction((TMessage)message));
        }

        public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction) where TMessage : MvxMessage
        {
            return Add(typeof(TMessage), message => MvxMainThread.Run(() => deliveryAction((TMessage)message)));
        }

        public void Unsubscribe<TMessage>(MvxSubscriptionToken subscriptionToken) where TMessage : MvxMessage
        {
            subscriptionToken.Dispose();
        }

        public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
        {
            List<Action<MvxMessage>> deliveries;
            lock (subscriptions)
            {
                subscriptions.TryGetValue(message.GetType(), out var ofType);
                deliveries = ofType?.Values.ToList() ?? new List<Action<MvxMessage>>();
            }
            foreach (var delivery in deliveries)
            {
                delivery(message);
            }
        }

        MvxSubscriptionToken Add(Type messageType, Action<MvxMessage> delivery)
        {
            MvxSubscriptionToken token = null;
            token = new MvxSubscriptionToken(() =>
            {
                lock (subscriptions)
                {
                    subscriptions[messageType].Remove(token);
                }
            });
            lock (subscriptions)
            {
                if (!subscriptions.TryGetValue(messageType, out var ofType))
                {
                    subscriptions[messageType] = ofType = new Dictionary<MvxSubscriptionToken, Action<MvxMessage>>();
                }
                ofType[token] = delivery;
            }
            return token;
        }
    }
}
