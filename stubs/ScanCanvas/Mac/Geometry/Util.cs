// Stand-in for the maker's drawing engine ScanCanvas (Mac part): engine geometry to AppKit paths.
using AppKit;
using CoreGraphics;
using SkiaSharp;

namespace ScanCanvas.Geometry
{
    public static class Util
    {
        // The geometry scaled by `scale`, with its fill rule; quadratic and conic segments become cubic curves.
        public static NSBezierPath ToNativePathGeometry(PathGeometry geometry, FillRule fillRule, double scale)
        {
            var result = new NSBezierPath { WindingRule = fillRule == FillRule.EvenOdd ? NSWindingRule.EvenOdd : NSWindingRule.NonZero };
            using (var path = new SKPath(geometry.Path))
            {
                path.Transform(SKMatrix.CreateScale((float)scale, (float)scale));
                var last = SKPoint.Empty;
                foreach (var segment in PathUtil.Segments(path))
                {
                    var p = segment.Points;
                    switch (segment.Verb)
                    {
                        case SKPathVerb.Move: result.MoveTo(Point(p[0])); break;
                        case SKPathVerb.Line: result.LineTo(Point(p[0])); break;
                        case SKPathVerb.Cubic: result.CurveTo(Point(p[2]), Point(p[0]), Point(p[1])); break;
                        case SKPathVerb.Quad: QuadTo(result, last, p[0], p[1]); break;
                        case SKPathVerb.Conic:
                            var quads = SKPath.ConvertConicToQuads(last, p[0], p[1], segment.Weight, 2);
                            for (var i = 2; i < quads.Length; i += 2)
                            {
                                QuadTo(result, quads[i - 2], quads[i - 1], quads[i]);
                            }
                            break;
                        case SKPathVerb.Close: result.ClosePath(); break;
                    }
                    last = segment.HasAnchor ? segment.Anchor : last;
                }
            }
            return result;
        }

        static void QuadTo(NSBezierPath path, SKPoint from, SKPoint control, SKPoint to) =>
            path.CurveTo(Point(to), Point(from + new SKPoint((control.X - from.X) * 2 / 3, (control.Y - from.Y) * 2 / 3)),
                Point(to + new SKPoint((control.X - to.X) * 2 / 3, (control.Y - to.Y) * 2 / 3)));

        static CGPoint Point(SKPoint p) => new CGPoint(p.X, p.Y);
    }
}
