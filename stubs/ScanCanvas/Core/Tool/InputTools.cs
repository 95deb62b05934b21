// Stand-in for the maker's drawing engine ScanCanvas: the tools that make new objects.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Tool
{
    // A click on an empty place starts a new text there; a click on a text edits it.
    public class ToolInputText : ToolBase
    {
        protected internal override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            var hit = Manager.SelectionImpl.HitTest(p, Tolerance)?.AsFreeForm();
            if (hit != null && hit.Figure.IsText)
            {
                Manager.SelectionImpl.Select(hit);
                Manager.TextObjectCanvasManager.BeginTextEdit(hit);
            }
            else
            {
                Manager.TextObjectCanvasManager.BeginNewText(p);
            }
        }

        protected internal override void OnKeyDown(SCKeyEventArgs e)
        {
            if (e.Key == SCKey.Escape) Manager.TextObjectCanvasManager.EndTextEdit();
            else if (e.Key == SCKey.Backspace) Manager.TextObjectCanvasManager.DeleteBackward();
        }

        protected internal override void OnDeactivated() => Manager.TextObjectCanvasManager.EndTextEdit();
    }

    // Clicks add corner points; a click on the first point closes the path, Return ends it open, Escape drops it.
    public class ToolInputPath : ToolBase
    {
        readonly List<Point> points = new List<Point>();
        Point cursor;

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            p = Snap(p);
            if (points.Count == 0)
            {
                Manager.MessageCenter.Send(new InputPathMessage_BeginInput());
            }
            else if (points.Count > 2 && System.Math.Abs(points[0].X - p.X) <= Tolerance && System.Math.Abs(points[0].Y - p.Y) <= Tolerance)
            {
                Finish(true);
                return;
            }
            points.Add(p);
            cursor = p;
            Manager.Invalidate();
        }

        protected internal override void OnMouseDrag(Point p, ModifierKeyCombination keys)
        {
            cursor = Snap(p);
            Manager.Invalidate();
        }

        protected internal override void OnKeyDown(SCKeyEventArgs e)
        {
            if (e.Key == SCKey.Return) Finish(false);
            else if (e.Key == SCKey.Escape) Cancel();
        }

        protected internal override void OnDeactivated() => Finish(false);

        void Finish(bool closed)
        {
            if (points.Count >= 2)
            {
                Manager.SCObjectImpl.AddPath(PathOf(points, closed), CutDrawType.CUT);
            }
            Cancel();
        }

        void Cancel()
        {
            if (points.Count == 0) return;
            points.Clear();
            Manager.MessageCenter.Send(new InputPathMessage_EndInput());
            Manager.Invalidate();
        }

        internal static SKPath PathOf(IList<Point> points, bool closed)
        {
            var path = new SKPath();
            path.AddPoly(points.Select(p => p.ToSK()).ToArray(), closed);
            return path;
        }

        protected internal override void DrawPreview(SKCanvas canvas, float px)
        {
            if (points.Count == 0) return;
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = px, Color = new SKColor(0xFF2080FF) })
            using (var path = PathOf(points.Concat(new[] { cursor }).ToList(), false))
            {
                canvas.DrawPath(path, paint);
            }
        }
    }

    // A drag draws a free line through the points the mouse passes.
    public class ToolInputFreeHand : ToolBase
    {
        readonly List<Point> points = new List<Point>();

        protected internal override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button != MouseButton.Left) return;
            points.Clear();
            points.Add(p);
            Manager.MessageCenter.Send(new InputFreeHandMessage_BeginInput());
        }

        protected internal override void OnMouseDrag(Point p, ModifierKeyCombination keys)
        {
            if (points.Count == 0) return;
            points.Add(p);
            Manager.Invalidate();
        }

        protected internal override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (points.Count == 0) return;
            points.Add(p);
            if (points.Count >= 2) Manager.SCObjectImpl.AddPath(ToolInputPath.PathOf(points, false), CutDrawType.CUT);
            points.Clear();
            Manager.MessageCenter.Send(new InputFreeHandMessage_EndInput());
        }

        protected internal override void DrawPreview(SKCanvas canvas, float px)
        {
            if (points.Count < 2) return;
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = px, Color = new SKColor(0xFF2080FF) })
            using (var path = ToolInputPath.PathOf(points, false))
            {
                canvas.DrawPath(path, paint);
            }
        }
    }

    // A click places one stone of the rhinestone manager's size.
    public class ToolInputRhinestone : ToolBase
    {
        protected internal override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            if (button == MouseButton.Left) Manager.RhinestoneManager.PlaceStone(Snap(p));
        }
    }
}
