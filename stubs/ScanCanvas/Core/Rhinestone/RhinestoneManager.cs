// Stand-in for the maker's drawing engine ScanCanvas: rhinestone stones and their layouts.
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.Graph;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Rhinestone
{
    public class RhinestoneManager
    {
        public enum ArrangementPatterns
        {
            NONE,
            ALONG_LINE,
            LATTICE_FILL,
            CONTOUR_FILL,
            CIRCULAR_FILL,
            FIT_FILL,
            OUTLINE = ALONG_LINE,
            GRID = LATTICE_FILL,
            CONTOUR = CONTOUR_FILL,
            CIRCULAR = CIRCULAR_FILL,
            HYBRID = FIT_FILL,
        }

        readonly Manager manager;

        internal RhinestoneManager(Manager manager)
        {
            this.manager = manager;
        }

        // Stone diameter and the gap between stones, in the engine's unit.
        public double StoneSize { get; set; } = 280;
        public double Spacing { get; set; } = 50;

        public IFreeForm PlaceStone(Point center)
        {
            var stone = FreeFormBuilder.Create(Stones(new[] { center.ToSK() }), CutDrawType.CUT);
            stone.IsRhinestone = true;
            manager.SCObjectImpl.AddFreeFormToCanvas(new IFreeForm[] { stone }, null, true);
            return stone;
        }

        // Replaces each selected shape by stones laid out in the pattern.
        public List<IFreeForm> Arrange(ArrangementPatterns pattern)
        {
            var forms = manager.SCObjectImpl.SelectedFreeForms().Where(f => !f.IsImage && !f.IsRhinestone).ToList();
            var created = new List<IFreeForm>();
            if (pattern == ArrangementPatterns.NONE || forms.Count == 0) return created;
            foreach (var form in forms)
            {
                var centers = Layout(form.Figure.Path, pattern);
                if (centers.Count == 0) continue;
                var stones = form.WithPath(Stones(centers));
                stones.IsRhinestone = true;
                created.Add(stones);
            }
            foreach (var form in forms) manager.ParentOf(form)?.Items.Remove(form);
            manager.LayerManager.Selected.Items.Items.AddRange(created);
            manager.SelectionImpl.Set(created);
            manager.Commit();
            return created;
        }

        List<SKPoint> Layout(SKPath path, ArrangementPatterns pattern)
        {
            var pitch = StoneSize + Spacing;
            var bounds = path.TightBounds;
            switch (pattern)
            {
                case ArrangementPatterns.ALONG_LINE:
                    return PathUtil.PointsAlong(path, pitch);
                case ArrangementPatterns.LATTICE_FILL:
                    return LatticeGraph.PointsInside(path, pitch, StoneSize / 2, new SKPoint(bounds.Left, bounds.Top));
                case ArrangementPatterns.CONTOUR_FILL:
                    var result = new List<SKPoint>();
                    for (var inset = StoneSize / 2; ; inset += pitch)
                    {
                        using (var inner = LatticeGraph.Inset(path, inset))
                        {
                            if (inner.IsEmpty) return result;
                            result.AddRange(PathUtil.PointsAlong(inner, pitch));
                        }
                    }
                default:
                    return LatticeGraph.PointsInside(path, pitch, StoneSize / 2, new SKPoint(bounds.MidX, bounds.MidY));
            }
        }

        SKPath Stones(IEnumerable<SKPoint> centers)
        {
            var path = new SKPath();
            foreach (var c in centers) path.AddCircle(c.X, c.Y, (float)(StoneSize / 2));
            return path;
        }
    }
}
