// Stand-in for the maker's drawing engine ScanCanvas: the select, hand and zoom tools.
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Tool
{
    // A click selects the front-most object under the point, a drag moves the selection.
    public class ToolSelect : ToolBase
    {
        Point last;
        bool moving, dragged;

        protected override int[] MouseMessageIds => new[] { 208, 209, 206, 207 };

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            last = p;
            dragged = false;
            var elements = Manager.ElementManager;
            if (elements.IsActive())
            {
                var index = elements.HitPoint(p, Tolerance);
                if (index >= 0)
                {
                    var add = elements.ElementPointMultipleSelectionConfig.IsMultiple(keys);
                    if (!elements.SelectedPoints.Contains(index) || add) elements.SelectPoint(index, add);
                    moving = true;
                    return;
                }
                elements.End();
            }
            var selection = Manager.SelectionImpl;
            var hit = selection.HitTest(p, Tolerance);
            if (hit == null)
            {
                if (!keys.Shift) selection.ClearSelection();
            }
            else if (keys.Shift)
            {
                if (selection.SelectedItems.Contains(hit)) selection.Remove(hit); else selection.Add(hit);
            }
            else
            {
                if (!selection.SelectedItems.Contains(hit)) selection.Select(hit);
                moving = true;
            }
        }

        protected internal override void OnMouseDrag(Point p, ModifierKeyCombination keys)
        {
            if (moving)
            {
                var dx = (float)(p.X - last.X);
                var dy = (float)(p.Y - last.Y);
                if (Manager.ElementManager.IsActive())
                {
                    Manager.ElementManager.MoveSelected(dx, dy, false);
                }
                else
                {
                    foreach (SCObject obj in Manager.SelectionImpl.SelectedItems) obj.Transform(SKMatrix.CreateTranslation(dx, dy));
                    Manager.NotifyChanged();
                }
                dragged = true;
            }
            last = p;
        }

        protected internal override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            if (moving && dragged)
            {
                if (!Manager.ElementManager.IsActive() && Manager.CanvasManager.GridSnap)
                {
                    var b = Manager.SelectionImpl.Bounds;
                    var snapped = Manager.CanvasManager.SnapToGrid(b.TopLeft);
                    foreach (SCObject obj in Manager.SelectionImpl.SelectedItems) obj.Transform(SKMatrix.CreateTranslation((float)(snapped.X - b.Left), (float)(snapped.Y - b.Top)));
                }
                Manager.Commit();
            }
            moving = false;
            Manager.Invalidate();
        }
    }

    // The hand: a drag scrolls the canvas.
    public class ToolMove : ToolBase
    {
        SKPoint lastView;

        protected override int[] MouseMessageIds => new[] { 500, 501, 503, 504 };

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            lastView = Manager.CanvasManager.CanvasToView(p).ToSK();
        }

        protected internal override void OnMouseDrag(Point p, ModifierKeyCombination keys)
        {
            var view = Manager.CanvasManager.CanvasToView(p).ToSK();
            Manager.CanvasManager.ScrollBy(view.X - lastView.X, view.Y - lastView.Y);
            lastView = view;
        }
    }

    // A click zooms in (out with Alt) at the point.
    public class ToolZoom : ToolBase
    {
        bool pressed;

        protected override int[] MouseMessageIds => new[] { 601, 604, 602, 603 };

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            pressed = true;
            Manager.MessageCenter.Send(new CanvasMessage_ZoomStart());
        }

        protected internal override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (!pressed) return;
            pressed = false;
            var cm = Manager.CanvasManager;
            var view = cm.CanvasToView(p);
            if (keys.Alt) cm.ZoomOut(view.X, view.Y);
            else cm.ZoomIn(view.X, view.Y);
            Manager.MessageCenter.Send(new CanvasMessage_ZoomEnd());
        }
    }
}
