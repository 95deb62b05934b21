// Stand-in for the maker's drawing engine ScanCanvas: text settings and text turned into paths.
using System.Collections.Generic;
using System.Linq;
using SkiaSharp;

namespace ScanCanvas.Text
{
    public enum OsType
    {
        Windows,
        macOS,
    }

    public enum AlignPosition
    {
        Left,
        Center,
        Right,
    }

    public enum FittingDirection
    {
        Outside,
        Inside,
    }

    public enum GeometryPosition
    {
        Top,
        Center,
        Bottom,
    }

    // Replaces font names that the platform names differently.
    public class FontCompatibilityConverter
    {
        readonly Dictionary<string, string> names = new Dictionary<string, string>();

        public FontCompatibilityConverter(IEnumerable<KeyValuePair<string, string>> values)
        {
            foreach (var pair in values ?? new KeyValuePair<string, string>[0])
            {
                names[pair.Key] = pair.Value;
            }
        }

        public string Convert(string fontName)
        {
            return fontName != null && names.TryGetValue(fontName, out var name) ? name : fontName;
        }
    }

    public static class TextPath
    {
        public const double SCPerPoint = 2540.0 / 72.0;

        public static OsType OS { get; set; } = OsType.macOS;

        // A paint of the font, in the style of that name when it has one, at `fontSize` points, in the engine's unit.
        internal static SKPaint CreatePaint(string fontName, double fontSize, string fontStyle = null)
        {
            var name = Global.FontCompatibilityConverter?.Convert(fontName) ?? fontName;
            using (var styles = SKFontManager.Default.GetFontStyles(name))
            {
                var style = Enumerable.Range(0, styles.Count).FirstOrDefault(i => styles.GetStyleName(i) == fontStyle, -1);
                var typeface = (style < 0 ? null : styles.CreateTypeface(style)) ?? SKTypeface.FromFamilyName(name) ?? SKTypeface.Default;
                return new SKPaint { Typeface = typeface, TextSize = (float)(fontSize * SCPerPoint) };
            }
        }

        // The outline of `text` in `fontName` at `fontSize` points, its first baseline starting at (x, y + ascent).
        public static SKPath Create(string text, string fontName, double fontSize, float x, float y, string fontStyle = null)
        {
            using (var paint = CreatePaint(fontName, fontSize, fontStyle))
            {
                var path = new SKPath();
                var top = y - paint.FontMetrics.Ascent;
                foreach (var line in (text ?? "").Split('\n'))
                {
                    using (var linePath = paint.GetTextPath(line, x, top))
                    {
                        path.AddPath(linePath);
                    }
                    top += paint.FontSpacing;
                }
                return path;
            }
        }
    }
}
