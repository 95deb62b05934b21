using System.Linq;
using AppKit;
using CraftNative.Mac.Views.Cell;
using ObjCRuntime;

namespace CraftNative.Mac.Views
{
    public partial class CanvasBaseView
    {
        // A content dragged from the object panel is put on the canvas where it is dropped.
        public override bool PerformDragOperation(NSDraggingInfo sender)
        {
            var dragged = sender.DraggingPasteboard.ReadObjectsForClasses(new[] { new Class("DraggedObject") }, null)?.OfType<DraggedObject>().FirstOrDefault();
            var data = dragged == null || ObjectViewModel == null ? null : getObjectData(dragged);
            if (data?.DroppedAction == null)
            {
                return false;
            }
            var point = ConvertPointFromView(sender.DraggingLocation, null);
            data.DroppedAction(point.X, point.Y);
            return true;
        }
    }
}
