using System;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;

namespace CraftNative.Core.MvxMessages
{
    // The current file's name or state changed.
    public class FileStateUpdatedMessage : MvxMessage
    {
        public FileStateUpdatedMessage(object sender) : base(sender)
        {
        }
    }

    // A panel was floated in its own window or docked back.
    public class DockFloatMessage : MvxMessage
    {
        public DockFloatMessage(object sender) : base(sender)
        {
        }
    }

    // The unit of lengths changed.
    public class UnitSettingUpdatedMessage : MvxMessage
    {
        public UnitSettingUpdatedMessage(object sender) : base(sender)
        {
        }
    }

    // Receives the messages of one type on the main thread until disposed.
    public sealed class MvxMessageReceiver<TMessage> : IDisposable where TMessage : MvxMessage
    {
        readonly MvxSubscriptionToken token;

        public MvxMessageReceiver(Action<TMessage> action)
        {
            token = Mvx.Resolve<IMvxMessenger>().SubscribeOnMainThread(action);
        }

        public void Dispose()
        {
            token.Dispose();
        }
    }
}
