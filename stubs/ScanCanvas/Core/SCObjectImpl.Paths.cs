// Stand-in for the maker's drawing engine ScanCanvas: boolean path operations and offset lines through SkiaSharp.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Common;
using ScanCanvas.Figure;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;
using SkiaSharp;

namespace ScanCanvas
{
    public partial class SCObjectImpl
    {
        // Weld, divide, remove overlap, subtract or crop the selected paths (back to front as on the canvas).
        public void Pathfinder(PathOperationType type)
        {
            var order = manager.GetAllObjects<IScanCanvasObject>().ToList();
            var forms = SelectedFreeForms().Where(f => !f.IsImage).OrderBy(order.IndexOf).ToList();
            if (forms.Count < 2) return;
            var paths = forms.Select(f => f.Figure.Path).ToList();
            var results = new List<FreeForm>();
            switch (type)
            {
                case PathOperationType.Weld:
                    results.Add(forms[0].WithPath(Combine(paths, SKPathOp.Union)));
                    break;
                case PathOperationType.Divide:
                    results.AddRange(Divide(paths).Select(p => forms[0].WithPath(p)));
                    break;
                case PathOperationType.RemoveOverlap:
                    for (var i = 0; i < forms.Count; i++)
                    {
                        var front = paths.Skip(i + 1).ToList();
                        results.Add(forms[i].WithPath(front.Count == 0 ? new SKPath(paths[i]) : Op(paths[i], Combine(front, SKPathOp.Union), SKPathOp.Difference)));
                    }
                    break;
                case PathOperationType.Subtract:
                    results.Add(forms[0].WithPath(Op(paths[0], Combine(paths.Skip(1), SKPathOp.Union), SKPathOp.Difference)));
                    break;
                case PathOperationType.Crop:
                    var cropper = paths.Last();
                    results.AddRange(forms.Take(forms.Count - 1).Select(f => f.WithPath(Op(f.Figure.Path, cropper, SKPathOp.Intersect))));
                    break;
            }
            Replace(forms, results.Where(r => !r.Figure.Path.IsEmpty).ToList());
        }

        // Adds a line `distance` (in the unit) outside, or inside, each selected path.
        public List<IFreeForm> Offset(double distance, Unit unit, bool inward, OffsetSelectedOriginalLine originalLine)
        {
            var forms = SelectedFreeForms().Where(f => !f.IsImage).ToList();
            var d = (float)UnitConversion.ToSC(distance, unit);
            var created = new List<IFreeForm>();
            foreach (var form in forms)
            {
                using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = d * 2, StrokeJoin = SKStrokeJoin.Round, StrokeCap = SKStrokeCap.Round })
                using (var band = paint.GetFillPath(form.Figure.Path))
                {
                    var path = inward ? Op(form.Figure.Path, band, SKPathOp.Difference) : Op(form.Figure.Path, band, SKPathOp.Union);
                    if (!path.IsEmpty) created.Add(form.WithPath(path));
                }
                if (originalLine == OffsetSelectedOriginalLine.SETTING_AS_DRAW_LINE) form.LineProp.CutDraw = CutDrawType.DRAW;
            }
            if (originalLine == OffsetSelectedOriginalLine.DELETE) Remove(forms);
            manager.LayerManager.Selected.Items.Items.AddRange(created);
            manager.SelectionImpl.Set(created);
            manager.Commit();
            return created;
        }

        void Replace(List<FreeForm> originals, List<FreeForm> results)
        {
            var parent = manager.ParentOf(originals.Last()) ?? manager.LayerManager.Selected.Items;
            var index = parent.Items.IndexOf(originals.Last()) - originals.Count(o => parent.Items.IndexOf(o) >= 0) + 1;
            Remove(originals);
            parent.Items.InsertRange(System.Math.Max(0, System.Math.Min(index, parent.Items.Count)), results);
            manager.SelectionImpl.Set(results);
            manager.Commit();
        }

        // Every region made by the overlapping paths.
        static List<SKPath> Divide(List<SKPath> paths)
        {
            var pieces = new List<SKPath> { new SKPath(paths[0]) };
            foreach (var next in paths.Skip(1))
            {
                var rest = new SKPath(next);
                var divided = new List<SKPath>();
                foreach (var piece in pieces)
                {
                    divided.Add(Op(piece, next, SKPathOp.Intersect));
                    divided.Add(Op(piece, next, SKPathOp.Difference));
                    rest = Op(rest, piece, SKPathOp.Difference);
                }
                divided.Add(rest);
                pieces = divided.Where(p => !p.IsEmpty).ToList();
            }
            return pieces;
        }

        internal static SKPath Combine(IEnumerable<SKPath> paths, SKPathOp op)
        {
            SKPath result = null;
            foreach (var path in paths)
            {
                result = result == null ? new SKPath(path) : Op(result, path, op);
            }
            return result ?? new SKPath();
        }

        internal static SKPath Op(SKPath a, SKPath b, SKPathOp op) => a.Op(b, op) ?? new SKPath();
    }
}
