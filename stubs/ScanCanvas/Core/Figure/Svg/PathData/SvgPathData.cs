// Stand-in for the maker's drawing engine ScanCanvas: shapes read from an SVG document.
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Geometry;

namespace ScanCanvas.Figure.Svg.PathData
{
    public abstract class SvgPathDataBase
    {
    }

    public class SvgPathData : SvgPathDataBase
    {
        public SvgPathData(PathSegmentCollections segments, long? fillColor, long? strokeColor)
        {
            Segments = segments;
            FillColor = fillColor;
            StrokeColor = strokeColor;
        }

        public PathSegmentCollections Segments { get; }
        // ARGB colours; null for none.
        public long? FillColor { get; }
        public long? StrokeColor { get; }
    }

    public class SvgGroupData : SvgPathDataBase
    {
        public List<SvgPathDataBase> Children { get; } = new List<SvgPathDataBase>();
    }

    public class SvgPathDataList : List<SvgPathDataBase>
    {
        // The shapes with the groups opened, in document order.
        public IEnumerable<SvgPathDataBase> Ungroup()
        {
            return this.SelectMany(Open);
        }

        static IEnumerable<SvgPathDataBase> Open(SvgPathDataBase data)
        {
            var group = data as SvgGroupData;
            return group == null ? new[] { data } : group.Children.SelectMany(Open);
        }
    }
}
