// Stand-in for the maker's drawing engine ScanCanvas: unit conversions, path segments and device values.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Geometry
{
    public static class UnitConversion
    {
        public const double SCPerMM = 100;
        public const double SCPerInch = 2540;

        public static double ToSC(double value, Unit unit)
        {
            switch (unit)
            {
                case Unit.MM: return value * SCPerMM;
                case Unit.INCH: return value * SCPerInch;
                default: return value;
            }
        }

        public static double FromSC(double value, Unit unit)
        {
            switch (unit)
            {
                case Unit.MM: return value / SCPerMM;
                case Unit.INCH: return value / SCPerInch;
                default: return value;
            }
        }

        public static double MMToPixel(double mm) => ToSC(mm, Unit.MM);

        public static double SCToMM(this double sc) => FromSC(sc, Unit.MM);

        public static double MMToSC(this double mm) => ToSC(mm, Unit.MM);
    }

    // Screen values of the device the canvas is shown on.
    public class DeviceDependentParameter
    {
        public double ScreenDpi { get; set; } = 96;
    }

    public struct Dpi
    {
        public double X { get; }
        public double Y { get; }

        public Dpi(double x, double y)
        {
            X = x;
            Y = y;
        }
    }

    public enum LinePattern
    {
        Line,
        DashedLine1_1,
        DashedLine1_3,
        DashedLine3_1,
        DashedLine3_3,
        DashedLine3_6,
        DashedLine9_3,
        DashedLine3_9,
    }

    public enum FillRule
    {
        EvenOdd,
        Nonzero,
    }

    // One figure (contour) of a path.
    public class PathSegmentCollection
    {
        public SKPath Path { get; }

        public PathSegmentCollection(SKPath path)
        {
            Path = path;
        }

        public static PathSegmentCollection FromRect(Rect rect, bool counterClockwise)
        {
            var path = new SKPath();
            path.AddRect(rect.ToSK(), counterClockwise ? SKPathDirection.CounterClockwise : SKPathDirection.Clockwise);
            return new PathSegmentCollection(path);
        }
    }

    // The figures of one path.
    public class PathSegmentCollections
    {
        public List<PathSegmentCollection> Figures { get; }

        public PathSegmentCollections(IEnumerable<PathSegmentCollection> figures)
        {
            Figures = figures.ToList();
        }

        public PathSegmentCollections(SKPath path) : this(SplitFigures(path))
        {
        }

        public Rect Bounds => Rect.FromSK(ToSKPath().TightBounds);

        public SKPath ToSKPath() => new PathGeometry(Figures).Path;

        static IEnumerable<PathSegmentCollection> SplitFigures(SKPath path)
        {
            var result = new List<PathSegmentCollection>();
            SKPath contour = null;
            foreach (var segment in PathUtil.Segments(path))
            {
                if (segment.Verb == SKPathVerb.Move || contour == null)
                {
                    contour = new SKPath();
                    result.Add(new PathSegmentCollection(contour));
                }
                PathUtil.Append(contour, segment);
            }
            return result;
        }
    }

    public class PathGeometry
    {
        public SKPath Path { get; }

        public PathGeometry(IEnumerable<PathSegmentCollection> figures)
        {
            Path = new SKPath();
            foreach (var figure in figures)
            {
                Path.AddPath(figure.Path);
            }
        }
    }
}
