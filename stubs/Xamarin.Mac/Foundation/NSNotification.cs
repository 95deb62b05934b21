// Stand-in for Foundation's NSNotification and NSNotificationCenter (macOS host): observers by name and sender, told on the posting thread.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
    public class NSNotification : NSObject
    {
        internal NSNotification(string name, NSObject obj)
        {
            Name = name;
            Object = obj;
        }

        public string Name { get; }
        public NSObject Object { get; }
    }

    public class NSNotificationCenter : NSObject
    {
        readonly List<Observer> observers = new List<Observer>();
        public static NSNotificationCenter DefaultCenter { get; } = new NSNotificationCenter();

        public NSObject AddObserver(NSString aName, Action<NSNotification> notify, NSObject fromObject = null)
        {
            var observer = new Observer(aName, fromObject, notify);
            lock (observers)
            {
                observers.Add(observer);
            }
            return observer;
        }

        public void RemoveObserver(NSObject observer)
        {
            lock (observers)
            {
                observers.Remove(observer as Observer);
            }
        }

        public void PostNotificationName(string aName, NSObject anObject) => PostNotification(new NSNotification(aName, anObject));

        public void PostNotification(NSNotification notification)
        {
            List<Observer> told;
            lock (observers)
            {
                told = observers.Where(o => (o.Name == null || o.Name == notification.Name) && (o.Sender == null || o.Sender == notification.Object)).ToList();
            }
            foreach (var observer in told)
            {
                observer.Notify(notification);
            }
        }

        sealed class Observer : NSObject
        {
            public Observer(string name, NSObject sender, Action<NSNotification> notify)
            {
                Name = name;
                Sender = sender;
                Notify = notify;
            }

            public string Name { get; }

            public NSObject Sender { get; }

            public Action<NSNotification> Notify { get; }
        }
    }
}
