// Stand-in for the maker's drawing engine ScanCanvas: reading SVG documents into paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Linq;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Geometry;
using ScanCanvas.Misc;
using SkiaSharp;

namespace ScanCanvas.Figure.Svg
{
    public class SvgImportConfig
    {
        // SVG user units per inch.
        public double Dpi { get; set; } = 96;
    }

    public class SvgDocument
    {
        public SvgPathDataList PathDataList { get; } = new SvgPathDataList();

        // Free-forms of the document's shapes in the engine's unit, not yet on a canvas.
        public List<IFreeForm> CreateFreeForms()
        {
            var scale = (float)(UnitConversion.SCPerInch / Global.SvgImportConfig.Dpi);
            var result = new List<IFreeForm>();
            foreach (var data in PathDataList.Ungroup().OfType<SvgPathData>())
            {
                var path = data.Segments.ToSKPath();
                path.Transform(SKMatrix.CreateScale(scale, scale));
                var form = new FreeForm(new SCFigure { Path = path });
                if (data.FillColor.HasValue) form.FillColor = (uint)data.FillColor.Value;
                if (data.StrokeColor.HasValue) form.StrokeColor = (uint)data.StrokeColor.Value;
                result.Add(form);
            }
            return result;
        }
    }

    public static class SvgParser
    {
        static readonly Regex Number = new Regex(@"[-+]?(\d+\.?\d*|\.\d+)([eE][-+]?\d+)?");

        public static SvgDocument ParseXml(string xml)
        {
            var document = new SvgDocument();
            var root = XDocument.Parse(xml).Root;
            document.PathDataList.AddRange(Children(root, SKMatrix.Identity));
            return document;
        }

        static IEnumerable<SvgPathDataBase> Children(XElement element, SKMatrix matrix)
        {
            foreach (var child in element.Elements())
            {
                var m = matrix.PreConcat(ParseTransform((string)child.Attribute("transform")));
                if (child.Name.LocalName == "g")
                {
                    var group = new SvgGroupData();
                    group.Children.AddRange(Children(child, m));
                    yield return group;
                    continue;
                }
                var path = Shape(child);
                if (path == null) continue;
                path.Transform(m);
                yield return new SvgPathData(new PathSegmentCollections(path), Color(child, "fill", 0xFF000000), Color(child, "stroke", null));
            }
        }

        static SKPath Shape(XElement e)
        {
            Func<string, float> n = name => float.TryParse((string)e.Attribute(name), NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? v : 0;
            var path = new SKPath();
            switch (e.Name.LocalName)
            {
                case "path": return SKPath.ParseSvgPathData((string)e.Attribute("d") ?? "");
                case "rect": path.AddRoundRect(SKRect.Create(n("x"), n("y"), n("width"), n("height")), n("rx"), n("ry") > 0 ? n("ry") : n("rx")); return path;
                case "circle": path.AddCircle(n("cx"), n("cy"), n("r")); return path;
                case "ellipse": path.AddOval(new SKRect(n("cx") - n("rx"), n("cy") - n("ry"), n("cx") + n("rx"), n("cy") + n("ry"))); return path;
                case "line": path.MoveTo(n("x1"), n("y1")); path.LineTo(n("x2"), n("y2")); return path;
                case "polyline":
                case "polygon":
                    var values = Numbers((string)e.Attribute("points"));
                    var points = Enumerable.Range(0, values.Count / 2).Select(i => new SKPoint(values[2 * i], values[2 * i + 1])).ToArray();
                    path.AddPoly(points, e.Name.LocalName == "polygon");
                    return path;
                default: return null;
            }
        }

        static long? Color(XElement e, string name, long? missing)
        {
            var style = Regex.Match((string)e.Attribute("style") ?? "", name + @"\s*:\s*([^;]+)");
            var value = style.Success ? style.Groups[1].Value.Trim() : (string)e.Attribute(name);
            if (value == null) return missing;
            if (value == "none") return null;
            return ColorTranslator.FromHtml(value, 0xFF000000, false).ToArgb();
        }

        static List<float> Numbers(string text)
        {
            return Number.Matches(text ?? "").Cast<Match>().Select(m => float.Parse(m.Value, CultureInfo.InvariantCulture)).ToList();
        }

        static SKMatrix ParseTransform(string text)
        {
            var result = SKMatrix.Identity;
            foreach (Match m in Regex.Matches(text ?? "", @"(\w+)\s*\(([^)]*)\)"))
            {
                var v = Numbers(m.Groups[2].Value);
                var t = SKMatrix.Identity;
                switch (m.Groups[1].Value)
                {
                    case "translate": t = SKMatrix.CreateTranslation(v[0], v.Count > 1 ? v[1] : 0); break;
                    case "scale": t = SKMatrix.CreateScale(v[0], v.Count > 1 ? v[1] : v[0]); break;
                    case "rotate": t = v.Count > 2 ? SKMatrix.CreateRotationDegrees(v[0], v[1], v[2]) : SKMatrix.CreateRotationDegrees(v[0]); break;
                    case "matrix": t = new SKMatrix(v[0], v[2], v[4], v[1], v[3], v[5], 0, 0, 1); break;
                }
                result = result.PreConcat(t);
            }
            return result;
        }
    }
}
