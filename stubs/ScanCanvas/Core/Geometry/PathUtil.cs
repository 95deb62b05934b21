// Stand-in for the maker's drawing engine ScanCanvas: reading and rebuilding SKPath segments.
using System.Collections.Generic;
using SkiaSharp;

namespace ScanCanvas.Geometry
{
    // One verb of a path with its points; the last point is the segment's anchor.
    public class PathSegment
    {
        public SKPathVerb Verb { get; set; }
        public SKPoint[] Points { get; set; }
        public float Weight { get; set; }

        public bool HasAnchor => Verb != SKPathVerb.Close;
        public SKPoint Anchor
        {
            get { return Points[Points.Length - 1]; }
            set { Points[Points.Length - 1] = value; }
        }
    }

    public static class PathUtil
    {
        public static List<PathSegment> Segments(SKPath path)
        {
            var result = new List<PathSegment>();
            using (var iter = path.CreateRawIterator())
            {
                var p = new SKPoint[4];
                SKPathVerb verb;
                while ((verb = iter.Next(p)) != SKPathVerb.Done)
                {
                    var count = verb == SKPathVerb.Move ? 1 : verb == SKPathVerb.Line ? 1 : verb == SKPathVerb.Cubic ? 3 : verb == SKPathVerb.Close ? 0 : 2;
                    var points = new SKPoint[count];
                    System.Array.Copy(p, verb == SKPathVerb.Move ? 0 : 1, points, 0, count);
                    result.Add(new PathSegment { Verb = verb, Points = points, Weight = iter.ConicWeight() });
                }
            }
            return result;
        }

        public static void Append(SKPath path, PathSegment s)
        {
            var p = s.Points;
            switch (s.Verb)
            {
                case SKPathVerb.Move: path.MoveTo(p[0]); break;
                case SKPathVerb.Line: path.LineTo(p[0]); break;
                case SKPathVerb.Quad: path.QuadTo(p[0], p[1]); break;
                case SKPathVerb.Conic: path.ConicTo(p[0], p[1], s.Weight); break;
                case SKPathVerb.Cubic: path.CubicTo(p[0], p[1], p[2]); break;
                case SKPathVerb.Close: path.Close(); break;
            }
        }

        public static SKPath Build(IEnumerable<PathSegment> segments, SKPathFillType fillType)
        {
            var path = new SKPath { FillType = fillType };
            foreach (var s in segments)
            {
                Append(path, s);
            }
            return path;
        }

        // Points along the path at equal spacing, each contour on its own.
        public static List<SKPoint> PointsAlong(SKPath path, double spacing)
        {
            var result = new List<SKPoint>();
            using (var measure = new SKPathMeasure(path, false))
            {
                do
                {
                    var length = measure.Length;
                    if (length <= 0 || spacing <= 0) continue;
                    var count = System.Math.Max(1, (int)System.Math.Round(length / spacing));
                    var step = length / (measure.IsClosed ? count : System.Math.Max(1, count));
                    var last = measure.IsClosed ? count - 1 : count;
                    for (var i = 0; i <= last; i++)
                    {
                        if (measure.GetPosition((float)System.Math.Min(i * step, length), out var point))
                        {
                            result.Add(point);
                        }
                    }
                }
                while (measure.NextContour());
            }
            return result;
        }
    }
}
