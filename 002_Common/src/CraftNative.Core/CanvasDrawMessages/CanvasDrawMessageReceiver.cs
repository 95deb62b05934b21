using System;
using System.Collections.Generic;
using ScanCanvas;
using ScanCanvas.Messages;

namespace CraftNative.Core.CanvasDrawMessages
{
    // Hands a canvas's messages to typed receivers of the owner, until disposed.
    public sealed class CanvasDrawMessageReceiver : IDisposable
    {
        readonly Manager manager;
        readonly List<Action<SCMessageBase>> receivers = new List<Action<SCMessageBase>>();

        // The owner is the view model whose methods receive.
        public CanvasDrawMessageReceiver(Manager manager, object owner)
        {
            this.manager = manager;
        }

        // The receiver gets the messages with the id that are of its type; others with that id are dropped.
        public void AddReceiverWithValidation<TMessage>(Action<TMessage> receiver, int id) where TMessage : SCMessageBase
        {
            Action<SCMessageBase> validated = message =>
            {
                if (message is TMessage typed)
                {
                    receiver(typed);
                }
            };
            receivers.Add(validated);
            manager.MessageCenter.AddReceiver(validated, new[] { id });
        }

        public void Dispose()
        {
            receivers.ForEach(manager.MessageCenter.RemoveReceiver);
            receivers.Clear();
        }
    }
}
