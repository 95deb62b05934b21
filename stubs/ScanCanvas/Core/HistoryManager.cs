// Stand-in for the maker's drawing engine ScanCanvas: undo history as snapshots of the document.
using System.Collections.Generic;
using ScanCanvas.Fcmx;
using ScanCanvas.Messages;

namespace ScanCanvas
{
    public class HistoryManager
    {
        readonly Manager manager;
        readonly List<string> states = new List<string>();
        int index;
        int prohibition;

        internal HistoryManager(Manager manager)
        {
            this.manager = manager;
            Clear();
        }

        public bool CanUndo => index > 0;
        public bool CanRedo => index < states.Count - 1;
        public bool IsProhibited => prohibition > 0;

        // Nothing is recorded between these two calls; they nest.
        public void BeginProhibition() => prohibition++;

        public void EndProhibition()
        {
            if (prohibition > 0) prohibition--;
        }

        public void Record()
        {
            if (IsProhibited) return;
            states.RemoveRange(index + 1, states.Count - index - 1);
            states.Add(DocumentSerializer.WriteObjects(manager));
            index = states.Count - 1;
            manager.MessageCenter.Send(new CanvasMessage_HistoryChanged());
        }

        public void Undo()
        {
            if (!CanUndo) return;
            index--;
            Restore();
        }

        public void Redo()
        {
            if (!CanRedo) return;
            index++;
            Restore();
        }

        // Forgets every step; the document as it is becomes the first state.
        public void Clear()
        {
            states.Clear();
            states.Add(DocumentSerializer.WriteObjects(manager));
            index = 0;
            manager.MessageCenter.Send(new CanvasMessage_HistoryChanged());
        }

        // Throws away the changes made since the last recorded step.
        public void Cancel() => Restore();

        void Restore()
        {
            manager.ElementManager.End();
            manager.SelectionImpl.ClearSelection();
            DocumentSerializer.ReadObjects(manager, states[index]);
            manager.MessageCenter.Send(new CanvasMessage_HistoryChanged());
            manager.NotifyChanged();
        }
    }
}
