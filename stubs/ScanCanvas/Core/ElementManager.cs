// Stand-in for the maker's drawing engine ScanCanvas: editing the anchor points of one selected path.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Common;
using ScanCanvas.Figure;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas
{
    public class ElementPointSelectionConfig
    {
        readonly List<ModifierKeyCombination> combinations = new List<ModifierKeyCombination>();

        // A combination that, held while clicking, adds a point to the selected points.
        public void Register(ModifierKeyCombination combination) => combinations.Add(combination);

        public bool IsMultiple(ModifierKeyCombination keys) => combinations.Any(c => c.IsHeldIn(keys));
    }

    public class ElementManager
    {
        readonly Manager manager;
        readonly List<int> selected = new List<int>();
        List<PathSegment> segments;

        internal ElementManager(Manager manager)
        {
            this.manager = manager;
        }

        public ElementPointSelectionConfig ElementPointMultipleSelectionConfig { get; } = new ElementPointSelectionConfig();

        // The path whose points are edited, while editing.
        public IFreeForm Target { get; private set; }
        // Indices of the selected anchor points.
        public IReadOnlyList<int> SelectedPoints => selected;

        public bool IsActive() => Target != null;

        // Starts editing the points of the single selected path.
        public bool Begin()
        {
            var form = manager.SelectionImpl.SelectedItems.Count == 1 ? manager.SelectionImpl.SelectedItems[0] as FreeForm : null;
            if (form == null || form.IsImage || form.Figure.IsText) return false;
            Target = form;
            segments = PathUtil.Segments(form.Figure.Path);
            selected.Clear();
            manager.Invalidate();
            return true;
        }

        public void End()
        {
            if (Target == null) return;
            Target = null;
            selected.Clear();
            manager.Invalidate();
        }

        public List<Point> Points => segments == null ? new List<Point>() : segments.Where(s => s.HasAnchor).Select(s => new Point(s.Anchor.X, s.Anchor.Y)).ToList();

        // The anchor within `tolerance` (engine unit) of the point, or -1.
        public int HitPoint(Point p, double tolerance)
        {
            var points = Points;
            for (var i = points.Count - 1; i >= 0; i--)
            {
                if (System.Math.Abs(points[i].X - p.X) <= tolerance && System.Math.Abs(points[i].Y - p.Y) <= tolerance) return i;
            }
            return -1;
        }

        public void SelectPoint(int index, bool add)
        {
            if (!add) selected.Clear();
            if (index >= 0 && !selected.Contains(index)) selected.Add(index);
            manager.Invalidate();
        }

        public void MoveElementPointBy(double x, double y, Unit unit)
        {
            MoveSelected((float)UnitConversion.ToSC(x, unit), (float)UnitConversion.ToSC(y, unit));
        }

        public void MovePointToNearestGrid(MovingDir dir)
        {
            if (selected.Count == 0) return;
            var p = Points[selected[0]];
            var delta = SCObjectImpl.NearestGridDelta(manager.CanvasManager.GridPitch, p.X, p.Y, dir);
            MoveSelected((float)delta.X, (float)delta.Y);
        }

        internal void MoveSelected(float dx, float dy, bool record = true)
        {
            if (Target == null || selected.Count == 0) return;
            var anchors = segments.Where(s => s.HasAnchor).ToList();
            foreach (var index in selected)
            {
                var segment = anchors[index];
                for (var i = 0; i < segment.Points.Length; i++) segment.Points[i] = new SKPoint(segment.Points[i].X + dx, segment.Points[i].Y + dy);
            }
            Apply(record);
        }

        // Removes the selected points; a figure's next point starts it when its first point goes.
        public void RemovePoint()
        {
            if (Target == null || selected.Count == 0) return;
            var anchors = segments.Where(s => s.HasAnchor).ToList();
            foreach (var segment in selected.Select(i => anchors[i]).ToList())
            {
                var index = segments.IndexOf(segment);
                segments.RemoveAt(index);
                if (segment.Verb == SKPathVerb.Move && index < segments.Count && segments[index].HasAnchor)
                {
                    segments[index] = new PathSegment { Verb = SKPathVerb.Move, Points = new[] { segments[index].Anchor } };
                }
            }
            selected.Clear();
            Apply(true);
        }

        void Apply(bool record)
        {
            Target.Figure.Path = PathUtil.Build(segments, Target.Figure.Path.FillType);
            if (record) manager.Commit(); else manager.Invalidate();
        }

        internal void DrawPoints(SKCanvas canvas, float px)
        {
            if (Target == null) return;
            var half = 3 * px;
            using (var paint = new SKPaint { IsAntialias = true, Color = new SKColor(0xFF2080FF), StrokeWidth = px })
            {
                var points = Points;
                for (var i = 0; i < points.Count; i++)
                {
                    paint.Style = selected.Contains(i) ? SKPaintStyle.Fill : SKPaintStyle.Stroke;
                    canvas.DrawRect(new SKRect((float)points[i].X - half, (float)points[i].Y - half, (float)points[i].X + half, (float)points[i].Y + half), paint);
                }
            }
        }
    }

    public class TextObjectCanvasManager
    {
        readonly Manager manager;

        internal TextObjectCanvasManager(Manager manager)
        {
            this.manager = manager;
        }

        // The text object being typed into, if any.
        public IFreeForm EditingObject { get; private set; }
        public bool IsEditing => EditingObject != null;
        public string FontName { get; set; }
        // Font size in points for new text.
        public double FontSize { get; set; } = 36;

        // Starts typing into a new, empty text object at the point (engine unit).
        public IFreeForm BeginNewText(Point position)
        {
            EndTextEdit();
            var figure = new SCFigure { Text = "", FontName = FontName ?? Global.MacDefaultFontName, FontSize = FontSize };
            figure.Path = new SKPath();
            figure.Path.MoveTo((float)position.X, (float)position.Y);
            var freeForm = new FreeForm(figure);
            manager.LayerManager.Selected.Items.Items.Add(freeForm);
            manager.SelectionImpl.Select(freeForm);
            EditingObject = freeForm;
            manager.Invalidate();
            return freeForm;
        }

        public void BeginTextEdit(IFreeForm text)
        {
            EndTextEdit();
            if (text?.Figure.IsText == true) EditingObject = text;
            manager.Invalidate();
        }

        public void DeleteBackward()
        {
            var text = EditingObject?.Figure.Text;
            if (!string.IsNullOrEmpty(text)) SetText(text.Substring(0, text.Length - 1));
        }

        public void SetText(string text)
        {
            if (EditingObject == null) return;
            var figure = EditingObject.Figure;
            var start = figure.Path.PointCount > 0 ? figure.Path.Bounds.Location : SKPoint.Empty;
            // A text placed already keeps its top left corner; a new one starts from the point clicked.
            var placed = !string.IsNullOrEmpty(figure.Text);
            figure.Text = text;
            figure.Path = ScanCanvas.Text.TextPath.Create(text, figure.FontName, figure.FontSize, start.X, start.Y, figure.FontStyle);
            if (figure.Path.PointCount == 0) figure.Path.MoveTo(start);
            else if (placed) figure.Path.Offset(start - figure.Path.Bounds.Location);
            manager.NotifyChanged();
        }

        // Ends typing: an empty text object goes away, otherwise the typing becomes one undo step.
        public void EndTextEdit()
        {
            var editing = EditingObject;
            if (editing == null) return;
            EditingObject = null;
            if (string.IsNullOrEmpty(editing.Figure.Text))
            {
                manager.ParentOf(editing)?.Items.Remove(editing);
                manager.SelectionImpl.Retain();
                manager.NotifyChanged();
                return;
            }
            manager.Commit();
        }

    }
}
