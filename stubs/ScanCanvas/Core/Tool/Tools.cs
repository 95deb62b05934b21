// Stand-in for the maker's drawing engine ScanCanvas: the select, hand and zoom tools.
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Tool
{
    // A click selects the front-most object under the point, a drag moves the selection,
    // a drag from empty space selects the objects it touches.
    public class ToolSelect : ToolBase
    {
        Point start, last;
        bool moving, banding, dragged;

        protected override int[] MouseMessageIds => new[] { 208, 209, 206, 207 };

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            start = last = p;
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
                banding = true;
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
            Manager.Invalidate();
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
            if (banding)
            {
                var band = Band(p);
                var touched = Manager.LayerManager.Layers.Where(l => l.Visible).SelectMany(l => l.Items.Items)
                    .Where(o => o.Visible && !o.Locked && band.IntersectsWith(o.Bounds));
                Manager.SelectionImpl.Set(Manager.SelectionImpl.SelectedItems.Concat(touched).ToList());
            }
            moving = banding = false;
            Manager.Invalidate();
        }

        Rect Band(Point p) => new Rect(System.Math.Min(start.X, p.X), System.Math.Min(start.Y, p.Y), System.Math.Abs(p.X - start.X), System.Math.Abs(p.Y - start.Y));

        protected internal override void DrawPreview(SKCanvas canvas, float px)
        {
            if (!banding) return;
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = px, Color = new SKColor(0xFF2080FF) })
            {
                canvas.DrawRect(Band(last).ToSK(), paint);
            }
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

    // A click zooms in (out with Alt) at the point; a drag zooms to the dragged rectangle.
    public class ToolZoom : ToolBase
    {
        Point start, last;
        bool dragging;

        protected override int[] MouseMessageIds => new[] { 601, 604, 602, 603 };

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            start = last = p;
            dragging = true;
            Manager.MessageCenter.Send(new CanvasMessage_ZoomStart());
        }

        protected internal override void OnMouseDrag(Point p, ModifierKeyCombination keys)
        {
            last = p;
            Manager.Invalidate();
        }

        protected internal override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (!dragging) return;
            dragging = false;
            var cm = Manager.CanvasManager;
            var view = cm.CanvasToView(p);
            var rect = new Rect(System.Math.Min(start.X, p.X), System.Math.Min(start.Y, p.Y), System.Math.Abs(p.X - start.X), System.Math.Abs(p.Y - start.Y));
            if (rect.Width * cm.Scale > 4 && rect.Height * cm.Scale > 4) cm.FitRect(rect);
            else if (keys.Alt) cm.ZoomOut(view.X, view.Y);
            else cm.ZoomIn(view.X, view.Y);
            Manager.MessageCenter.Send(new CanvasMessage_ZoomEnd());
        }

        protected internal override void DrawPreview(SKCanvas canvas, float px)
        {
            if (!dragging) return;
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = px, Color = SKColors.Gray })
            {
                canvas.DrawRect(SKRect.Create(start.ToSK(), new SKSize((float)(last.X - start.X), (float)(last.Y - start.Y))).Standardized, paint);
            }
        }
    }
}
