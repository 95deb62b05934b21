using System;
using ScanCanvas;

namespace CraftNative.Core.Models
{
    // Keeps the canvas's undo history from recording until disposed; the outermost one also tells the views to hold their updates.
    public sealed class HistoryProhibitManager : IDisposable
    {
        static int depth;

        public static event Action ProhibitionStarted;

        public static event Action ProhibitionEnded;

        readonly HistoryManager historyManager;
        bool disposed;

        public HistoryProhibitManager(HistoryManager historyManager)
        {
            this.historyManager = historyManager;
            historyManager.BeginProhibition();
            if (depth++ == 0)
            {
                ProhibitionStarted?.Invoke();
            }
        }

        public void Dispose()
        {
            if (disposed) return;
            disposed = true;
            historyManager.EndProhibition();
            if (--depth == 0)
            {
                ProhibitionEnded?.Invoke();
            }
        }
    }
}
