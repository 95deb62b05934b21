// Stand-in for the maker's drawing engine ScanCanvas: lattice points inside an outline.
using System.Collections.Generic;
using SkiaSharp;

namespace ScanCanvas.Geometry.Graph
{
    public static class LatticeGraph
    {
        // Centres of a square lattice of the given pitch that lie inside the path, kept `margin` away from its edge.
        public static List<SKPoint> PointsInside(SKPath path, double pitch, double margin, SKPoint origin)
        {
            var result = new List<SKPoint>();
            if (pitch <= 0) return result;
            var bounds = path.TightBounds;
            var startX = origin.X - (float)(System.Math.Ceiling((origin.X - bounds.Left) / pitch) * pitch);
            var startY = origin.Y - (float)(System.Math.Ceiling((origin.Y - bounds.Top) / pitch) * pitch);
            using (var inner = Inset(path, margin))
            {
                for (var y = startY; y <= bounds.Bottom; y += (float)pitch)
                {
                    for (var x = startX; x <= bounds.Right; x += (float)pitch)
                    {
                        if (inner.Contains(x, y)) result.Add(new SKPoint(x, y));
                    }
                }
            }
            return result;
        }

        public static SKPath Inset(SKPath path, double margin)
        {
            if (margin <= 0) return new SKPath(path);
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = (float)(margin * 2), StrokeJoin = SKStrokeJoin.Round })
            using (var stroke = paint.GetFillPath(path))
            {
                return path.Op(stroke, SKPathOp.Difference) ?? new SKPath();
            }
        }
    }
}
