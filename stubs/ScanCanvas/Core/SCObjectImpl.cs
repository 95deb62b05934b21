// Stand-in for the maker's drawing engine ScanCanvas: editing operations on the selected objects.
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Common;
using ScanCanvas.Fcmx;
using ScanCanvas.Figure;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas
{
    public partial class SCObjectImpl
    {
        // Distance between pasted copies and their originals, in the engine's unit (5 mm).
        public const double PasteOffset = 500;
        readonly Manager manager;
        int pasteCount;

        internal SCObjectImpl(Manager manager)
        {
            this.manager = manager;
        }

        List<IScanCanvasObject> Selected => manager.SelectionImpl.SelectedItems.ToList();

        #region Adding

        // Puts free-forms on the canvas: into `parent` when given, else onto the selected layer.
        public void AddFreeFormToCanvas(IFreeForm[] freeForms, IGroup parent, bool select)
        {
            var target = parent?.Items ?? manager.LayerManager.Selected.Items;
            target.Items.AddRange(freeForms);
            if (select) manager.SelectionImpl.Set(freeForms);
            manager.Commit();
        }

        public IFreeForm AddPath(SKPath path, CutDrawType cutDraw)
        {
            var freeForm = FreeFormBuilder.Create(path, cutDraw);
            AddFreeFormToCanvas(new IFreeForm[] { freeForm }, null, true);
            return freeForm;
        }

        // An image file's data placed at the mat's top-left corner, sized by its resolution.
        public IFreeForm AddImage(byte[] imageData, Dpi dpi)
        {
            var figure = new SCFigure { ImageData = imageData };
            var bitmap = figure.Bitmap ?? throw new ArgumentException("Not an image", nameof(imageData));
            var sx = (float)(UnitConversion.SCPerInch / (dpi.X > 0 ? dpi.X : 96));
            var sy = (float)(UnitConversion.SCPerInch / (dpi.Y > 0 ? dpi.Y : 96));
            figure.ImageMatrix = SKMatrix.CreateScale(sx, sy);
            figure.Path = new SKPath();
            figure.Path.AddRect(new SKRect(0, 0, bitmap.Width * sx, bitmap.Height * sy));
            var freeForm = new FreeForm(figure) { StrokeColor = 0 };
            AddFreeFormToCanvas(new IFreeForm[] { freeForm }, null, true);
            return freeForm;
        }

        #endregion

        #region Moving and sizing

        public void MoveBy(double x, double y, Unit unit)
        {
            Transform(SKMatrix.CreateTranslation((float)UnitConversion.ToSC(x, unit), (float)UnitConversion.ToSC(y, unit)));
        }

        // Moves the selection to the next grid line in the direction.
        public void MoveToNearestGrid(MovingDir dir)
        {
            if (!manager.SelectionImpl.HasSelection) return;
            var bounds = manager.SelectionImpl.Bounds;
            var delta = NearestGridDelta(manager.CanvasManager.GridPitch, bounds.Left, bounds.Top, dir);
            Transform(SKMatrix.CreateTranslation((float)delta.X, (float)delta.Y));
        }

        internal static Point NearestGridDelta(double pitch, double x, double y, MovingDir dir)
        {
            switch (dir)
            {
                case MovingDir.Left: return new Point((Math.Ceiling(x / pitch) - 1) * pitch - x, 0);
                case MovingDir.Right: return new Point((Math.Floor(x / pitch) + 1) * pitch - x, 0);
                case MovingDir.Up: return new Point(0, (Math.Ceiling(y / pitch) - 1) * pitch - y);
                default: return new Point(0, (Math.Floor(y / pitch) + 1) * pitch - y);
            }
        }

        public void Flip(bool horizontal)
        {
            var c = manager.SelectionImpl.Bounds.Center;
            Transform(SKMatrix.CreateScale(horizontal ? -1 : 1, horizontal ? 1 : -1, (float)c.X, (float)c.Y));
        }

        // Scales the selection about its top-left corner.
        public void Stretch(double percentX, double percentY)
        {
            var b = manager.SelectionImpl.Bounds;
            Transform(SKMatrix.CreateScale((float)(percentX / 100), (float)(percentY / 100), (float)b.Left, (float)b.Top));
        }

        // Gives the selection the width and height (in the unit) keeping its top-left corner.
        public void Resize(double width, double height, Unit unit)
        {
            var b = manager.SelectionImpl.Bounds;
            if (b.Width <= 0 || b.Height <= 0) return;
            Stretch(UnitConversion.ToSC(width, unit) / b.Width * 100, UnitConversion.ToSC(height, unit) / b.Height * 100);
        }

        // Aligns the objects to the selection's bounds, or a single object to the mat.
        public void Align(AlignType type)
        {
            var items = Selected;
            var frame = items.Count == 1 ? manager.CanvasManager.Area : manager.SelectionImpl.Bounds;
            foreach (SCObject obj in items)
            {
                var b = obj.Bounds;
                double dx = 0, dy = 0;
                switch (type)
                {
                    case AlignType.Left: dx = frame.Left - b.Left; break;
                    case AlignType.Center: dx = frame.Center.X - b.Center.X; break;
                    case AlignType.Right: dx = frame.Right - b.Right; break;
                    case AlignType.Top: dy = frame.Top - b.Top; break;
                    case AlignType.Middle: dy = frame.Center.Y - b.Center.Y; break;
                    case AlignType.Bottom: dy = frame.Bottom - b.Bottom; break;
                }
                obj.Transform(SKMatrix.CreateTranslation((float)dx, (float)dy));
            }
            manager.Commit();
        }

        // Spaces three or more objects with equal gaps between the outer two.
        public void Distribute(bool horizontal)
        {
            var items = Selected.Cast<SCObject>().OrderBy(o => horizontal ? o.Bounds.Left : o.Bounds.Top).ToList();
            if (items.Count < 3) return;
            Func<Rect, double> start = r => horizontal ? r.Left : r.Top;
            Func<Rect, double> size = r => horizontal ? r.Width : r.Height;
            var total = items.Sum(o => size(o.Bounds));
            var span = Math.Max(items.Max(o => start(o.Bounds) + size(o.Bounds)) - start(items[0].Bounds), 0);
            var gap = (span - total) / (items.Count - 1);
            var position = start(items[0].Bounds);
            foreach (var obj in items)
            {
                var d = (float)(position - start(obj.Bounds));
                obj.Transform(horizontal ? SKMatrix.CreateTranslation(d, 0) : SKMatrix.CreateTranslation(0, d));
                position += size(obj.Bounds) + gap;
            }
            manager.Commit();
        }

        internal void Transform(SKMatrix matrix)
        {
            var items = Selected;
            if (items.Count == 0) return;
            foreach (SCObject obj in items) obj.Transform(matrix);
            manager.Commit();
        }

        #endregion

        #region Structure

        public void Group()
        {
            var items = Selected;
            if (items.Count < 2) return;
            var order = manager.GetAllObjects<IScanCanvasObject>().ToList();
            var ordered = items.OrderBy(order.IndexOf).ToList();
            var parent = manager.ParentOf(ordered.Last());
            var index = parent.Items.IndexOf(ordered.Last());
            index -= ordered.Count(i => parent.Items.IndexOf(i) >= 0 && parent.Items.IndexOf(i) < index);
            Remove(ordered);
            var group = new Group();
            group.Items.Items.AddRange(ordered);
            parent.Items.Insert(index, group);
            manager.SelectionImpl.Select(group);
            manager.Commit();
        }

        public void Ungroup()
        {
            var groups = Selected.OfType<Group>().ToList();
            if (groups.Count == 0) return;
            var released = new List<IScanCanvasObject>();
            foreach (var group in groups)
            {
                var parent = manager.ParentOf(group);
                var index = parent.Items.IndexOf(group);
                parent.Items.RemoveAt(index);
                parent.Items.InsertRange(index, group.Items.Items);
                released.AddRange(group.Items.Items);
            }
            manager.SelectionImpl.Set(released);
            manager.Commit();
        }

        public void Arrange(ArrangeType type)
        {
            var items = Selected;
            foreach (var item in type == ArrangeType.BringForward || type == ArrangeType.BringToFront ? Enumerable.Reverse(items) : items)
            {
                var list = manager.ParentOf(item).Items;
                var index = list.IndexOf(item);
                list.RemoveAt(index);
                switch (type)
                {
                    case ArrangeType.BringToFront: index = list.Count; break;
                    case ArrangeType.BringForward: index = Math.Min(index + 1, list.Count); break;
                    case ArrangeType.SendBackward: index = Math.Max(index - 1, 0); break;
                    case ArrangeType.SendToBack: index = 0; break;
                }
                list.Insert(index, item);
            }
            if (items.Count > 0) manager.Commit();
        }

        // Splits each selected path of several figures into a path per figure.
        public void Detach()
        {
            var released = new List<IScanCanvasObject>();
            foreach (var form in Selected.OfType<FreeForm>().Where(IsCompound))
            {
                var parent = manager.ParentOf(form).Items;
                var parts = new PathSegmentCollections(form.Figure.Path).Figures.Select(f => form.WithPath(new SKPath(f.Path))).ToList();
                parent.InsertRange(parent.IndexOf(form), parts);
                parent.Remove(form);
                released.AddRange(parts);
            }
            if (released.Count == 0) return;
            manager.SelectionImpl.Set(released);
            manager.Commit();
        }

        public static bool IsCompound(IFreeForm form) => !form.IsImage && new PathSegmentCollections(form.Figure.Path).Figures.Count > 1;

        // Moves the object beside the target, in front of it or behind it, or to the front of the target group.
        public void MoveObject(IScanCanvasObject obj, IScanCanvasObject target, bool inside, bool inFront)
        {
            if (obj == target) return;
            Remove(new[] { obj });
            var list = inside ? target.AsGroup().Items.Items : manager.ParentOf(target).Items;
            list.Insert(inside ? list.Count : list.IndexOf(target) + (inFront ? 1 : 0), obj);
            manager.SelectionImpl.Retain();
            manager.Commit();
        }

        public void Delete()
        {
            var items = Selected;
            if (items.Count == 0) return;
            Remove(items);
            manager.SelectionImpl.ClearSelection();
            manager.Commit();
        }

        void Remove(IEnumerable<IScanCanvasObject> items)
        {
            foreach (var item in items) manager.ParentOf(item)?.Items.Remove(item);
        }

        public void SetCutDraw(CutDrawType type)
        {
            foreach (var form in SelectedFreeForms()) form.LineProp.CutDraw = type;
            manager.Commit();
        }

        public void SetVisible(bool visible)
        {
            foreach (var obj in Selected) obj.Visible = visible;
            if (!visible) manager.SelectionImpl.ClearSelection();
            manager.Commit();
        }

        public void SetLocked(bool locked)
        {
            foreach (var obj in Selected) obj.Locked = locked;
            if (locked) manager.SelectionImpl.ClearSelection();
            manager.Commit();
        }

        public void UnlockAll()
        {
            foreach (var obj in manager.GetAllObjects<IScanCanvasObject>()) obj.Locked = false;
            manager.Commit();
        }

        // Free-forms of the selection, inside groups too.
        internal List<FreeForm> SelectedFreeForms()
        {
            return Selected.SelectMany(o => o.IsGroup() ? Manager.Flatten(o.AsGroup().Items) : new[] { o }).OfType<FreeForm>().ToList();
        }

        #endregion

        #region Clipboard

        public bool CanPaste => Global.NativeOperator.ClipboardData != null;

        public void Copy()
        {
            if (!manager.SelectionImpl.HasSelection) return;
            Global.NativeOperator.ClipboardData = DocumentSerializer.WriteList(Selected);
            pasteCount = 0;
        }

        public void Cut()
        {
            Copy();
            Delete();
        }

        // Adds the copied objects, each paste a further offset away from the originals.
        public void Paste()
        {
            if (!CanPaste) return;
            var objects = DocumentSerializer.ReadList(Global.NativeOperator.ClipboardData);
            pasteCount++;
            var offset = (float)(PasteOffset * pasteCount);
            foreach (var obj in objects) obj.Transform(SKMatrix.CreateTranslation(offset, offset));
            manager.LayerManager.Selected.Items.Items.AddRange(objects);
            manager.SelectionImpl.Set(objects);
            manager.Commit();
        }

        public void Duplicate()
        {
            if (!manager.SelectionImpl.HasSelection) return;
            var objects = DocumentSerializer.ReadList(DocumentSerializer.WriteList(Selected));
            foreach (var obj in objects) obj.Transform(SKMatrix.CreateTranslation((float)PasteOffset, (float)PasteOffset));
            manager.LayerManager.Selected.Items.Items.AddRange(objects);
            manager.SelectionImpl.Set(objects);
            manager.Commit();
        }

        #endregion
    }
}
