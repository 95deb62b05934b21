// Stand-in for the maker's drawing engine ScanCanvas: boolean path operations, offset lines, weeding boxes and text along paths through SkiaSharp.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Common;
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

        // Adds a line `distance` (in the unit) outside, or inside, each selected path, with round or sharp corners;
        // outerEdgeOnly leaves the holes of the paths out.
        public List<IFreeForm> Offset(double distance, Unit unit, bool inward, OffsetSelectedOriginalLine originalLine, bool roundCorner, bool outerEdgeOnly)
        {
            var forms = SelectedFreeForms().Where(f => !f.IsImage).ToList();
            var d = (float)UnitConversion.ToSC(distance, unit);
            var created = new List<IFreeForm>();
            foreach (var form in forms)
            {
                var source = outerEdgeOnly ? Combine(new PathSegmentCollections(form.Figure.Path).Figures.Select(f => f.Path), SKPathOp.Union) : form.Figure.Path;
                var join = roundCorner ? SKStrokeJoin.Round : SKStrokeJoin.Miter;
                using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = d * 2, StrokeJoin = join, StrokeCap = roundCorner ? SKStrokeCap.Round : SKStrokeCap.Square })
                using (var band = paint.GetFillPath(source))
                {
                    var path = inward ? Op(source, band, SKPathOp.Difference) : Op(source, band, SKPathOp.Union);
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

        // Adds weeding lines round the selection: a box of the given size about its centre, or a box `spacing` away from it;
        // the recursive box also boxes each selected object, or each member of a selected group unless groupsAsOne.
        public void AddWeedingBox(WeedBoxType type, double spacing, double width, double height, bool groupsAsOne)
        {
            if (!manager.SelectionImpl.HasSelection) return;
            var bounds = manager.SelectionImpl.Bounds;
            var path = new SKPath();
            path.AddRect((type == WeedBoxType.FIXED_SIZE_BOX ? new Rect(bounds.Center.X - width / 2, bounds.Center.Y - height / 2, width, height) : bounds.Inflate(spacing)).ToSK());
            if (type == WeedBoxType.RECURIVE_BOX)
            {
                var objects = groupsAsOne ? Selected : Selected.SelectMany(o => o.IsGroup() ? o.AsGroup().Items.Items : new List<IScanCanvasObject> { o });
                foreach (var obj in objects) path.AddRect(obj.Bounds.Inflate(spacing / 2).ToSK());
            }
            AddFreeFormToCanvas(new IFreeForm[] { FreeFormBuilder.Create(path, CutDrawType.CUT) }, null, false);
        }

        // The selected texts become shapes of their letters.
        public void ConvertToShape()
        {
            var texts = SelectedFreeForms().Where(f => f.Figure.IsText).ToList();
            if (texts.Count == 0) return;
            foreach (var text in texts) text.Figure.Text = null;
            manager.Commit();
        }

        // The selected texts take the font in that style, their letters made again from the same top left corner.
        public void SetFont(string fontName, string fontStyle)
        {
            foreach (var figure in SelectedFreeForms().Where(f => f.Figure.IsText).Select(f => f.Figure))
            {
                var start = figure.Path.Bounds.Location;
                figure.FontName = fontName;
                figure.FontStyle = fontStyle;
                figure.Path = Text.TextPath.Create(figure.Text, fontName, figure.FontSize, start.X, start.Y, fontStyle);
                figure.Path.Offset(start - figure.Path.Bounds.Location);
            }
            manager.Commit();
        }

        // Lays the letters of the selected text along the selected path, from its start; the text becomes their shape.
        public void FitTextToPath()
        {
            var forms = SelectedFreeForms();
            var text = forms.FirstOrDefault(f => f.Figure.IsText);
            var line = forms.FirstOrDefault(f => !f.Figure.IsText && !f.IsImage);
            if (text == null || line == null) return;
            var figure = text.Figure;
            var path = new SKPath();
            using (var paint = Text.TextPath.CreatePaint(figure.FontName, figure.FontSize, figure.FontStyle))
            using (var measure = new SKPathMeasure(line.Figure.Path))
            {
                var distance = 0f;
                foreach (var letter in figure.Text.Replace('\n', ' ').Select(c => c.ToString()))
                {
                    var advance = paint.MeasureText(letter);
                    if (measure.GetPositionAndTangent(distance + advance / 2, out var position, out var tangent))
                    {
                        using (var glyph = paint.GetTextPath(letter, -advance / 2, 0))
                        {
                            glyph.Transform(SKMatrix.CreateRotation((float)System.Math.Atan2(tangent.Y, tangent.X)).PostConcat(SKMatrix.CreateTranslation(position.X, position.Y)));
                            path.AddPath(glyph);
                        }
                    }
                    distance += advance;
                }
            }
            figure.Text = null;
            figure.Path = path;
            manager.Commit();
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
