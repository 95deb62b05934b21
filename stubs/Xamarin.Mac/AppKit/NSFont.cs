// Stand-in for AppKit's fonts and text attributes (macOS host): NSFont over a SkiaSharp typeface, NSFontManager, NSStringAttributeKey and paragraph styles.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace AppKit
{
    public class NSFont : NSObject
    {
        NSFont(SKTypeface typeface, nfloat size)
        {
            Typeface = typeface;
            // A size of zero or below becomes 12 for every font here, system fonts included, while
            // AppKit gives a system font its default system size in that case.
            PointSize = size > 0 ? size : 12;
        }

        internal SKTypeface Typeface { get; }
        public nfloat PointSize { get; }
        /// <summary>
        /// Built from the family name and the style, so any spaces in the family stay in it, while
        /// AppKit gives the font's PostScript name, which has no spaces.
        /// </summary>
        public string FontName => Typeface.FamilyName + (Typeface.IsBold ? (Typeface.IsItalic ? "-BoldItalic" : "-Bold") : Typeface.IsItalic ? "-Italic" : "");
        public static nfloat LabelFontSize => 10;
        public static nfloat SystemFontSize => 13;

        // Null when this machine has no such font, as AppKit answers for an unknown name.
        public static NSFont FromFontName(string fontName, nfloat fontSize)
        {
            var parts = fontName.Split('-');
            var style = parts.Length < 2 ? SKFontStyle.Normal
                : parts[1].Contains("Bold") ? (parts[1].Contains("Italic") ? SKFontStyle.BoldItalic : SKFontStyle.Bold)
                : parts[1].Contains("Italic") || parts[1].Contains("Oblique") ? SKFontStyle.Italic : SKFontStyle.Normal;
            var typeface = SKFontManager.Default.MatchFamily(fontName) ?? SKFontManager.Default.MatchFamily(parts[0], style);
            return typeface == null ? null : new NSFont(typeface, fontSize);
        }

        public static NSFont SystemFontOfSize(nfloat fontSize) => new NSFont(SKTypeface.Default, fontSize);
        public static NSFont BoldSystemFontOfSize(nfloat fontSize) => new NSFont(SKFontManager.Default.MatchTypeface(SKTypeface.Default, SKFontStyle.Bold) ?? SKTypeface.Default, fontSize);
        public static NSFont UserFontOfSize(nfloat fontSize) => SystemFontOfSize(fontSize);
        internal static NSFont FromTypeface(SKTypeface typeface, nfloat size) => new NSFont(typeface, size);
        internal SKFont ToSKFont() => new SKFont(Typeface, (float)PointSize);
        internal SKPaint ToPaint() => new SKPaint { Typeface = Typeface, TextSize = (float)PointSize, IsAntialias = true };

        public CGSize AdvancementForGlyph(uint glyph)
        {
            using (var font = ToSKFont())
            {
                var widths = new float[1];
                font.GetGlyphWidths(new[] { (ushort)glyph }, widths, new SKRect[1]);
                return new CGSize(widths[0], 0);
            }
        }
    }

    public class NSFontManager : NSObject
    {
        public static NSFontManager SharedFontManager { get; } = new NSFontManager();

        // AppKit weights run 0 to 15 with 5 as regular and 9 as bold; SkiaSharp's run 100 to 900.
        public NSFont FontWithFamily(string family, NSFontTraitMask traits, nint weight, nfloat size)
        {
            // Only the Bold and Italic traits are read here, while AppKit also matches other
            // traits, such as condensed and expanded widths.
            var bold = traits.HasFlag(NSFontTraitMask.Bold) ? (int)SKFontStyleWeight.Bold : (int)Math.Clamp(100 + (weight - 1) * 60, 100, 900);
            var slant = traits.HasFlag(NSFontTraitMask.Italic) ? SKFontStyleSlant.Italic : SKFontStyleSlant.Upright;
            var typeface = SKFontManager.Default.MatchFamily(family, new SKFontStyle(bold, (int)SKFontStyleWidth.Normal, slant));
            return typeface == null ? null : NSFont.FromTypeface(typeface, size);
        }
    }

    public static class NSStringAttributeKey
    {
        public static NSString Font { get; } = new NSString("NSFont");
        public static NSString ForegroundColor { get; } = new NSString("NSColor");
        public static NSString ParagraphStyle { get; } = new NSString("NSParagraphStyle");
    }

    public class NSParagraphStyle : NSObject
    {
        /// <summary>
        /// TextLayout never reads this and breaks lines only at newlines, while AppKit wraps or
        /// truncates text by this mode.
        /// </summary>
        public NSLineBreakMode LineBreakMode { get; set; } = NSLineBreakMode.ByWordWrapping;
        public NSTextAlignment Alignment { get; set; } = NSTextAlignment.Natural;
    }

    public class NSMutableParagraphStyle : NSParagraphStyle
    {
    }

    // Lays attributed text out in lines of runs: measured and drawn with each run's font and colour.
    static class TextLayout
    {
        static (string Text, NSFont Font, NSColor Color)[][] Lines(NSAttributedString text)
        {
            var lines = new System.Collections.Generic.List<(string, NSFont, NSColor)[]>();
            var start = 0;
            foreach (var line in text.Value.Split('\n'))
            {
                var runs = text.Runs(start, line.Length).Select(r => (line.Substring(r.Start - start, r.Length), r.Font, r.Color)).ToArray();
                lines.Add(runs.Length > 0 ? runs : new[] { ("", text.FontAt(start), text.ColorAt(start)) });
                start += line.Length + 1;
            }
            return lines.ToArray();
        }

        static (float Width, float Height, float Ascent) Measure((string Text, NSFont Font, NSColor Color)[] line)
        {
            float width = 0, height = 0, ascent = 0;
            foreach (var run in line)
            {
                using (var paint = run.Font.ToPaint())
                {
                    width += paint.MeasureText(run.Text);
                    height = Math.Max(height, paint.FontSpacing);
                    ascent = Math.Max(ascent, -paint.FontMetrics.Ascent);
                }
            }
            return (width, height, ascent);
        }

        internal static CGSize Size(NSAttributedString text)
        {
            var sizes = Lines(text).Select(Measure).ToArray();
            return new CGSize(sizes.Max(s => s.Width), sizes.Sum(s => s.Height));
        }

        // Upright from the rect's visual top-left whatever the context's flippedness.
        internal static void Draw(NSAttributedString text, CGRect rect)
        {
            var canvas = NSGraphicsContext.CurrentContext?.Canvas;
            if (canvas == null)
            {
                return;
            }
            canvas.Save();
            canvas.ClipRect(SKRect.Create((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height));
            canvas.Translate((float)rect.X, (float)rect.Y);
            if (!NSGraphicsContext.CurrentContext.IsFlipped)
            {
                canvas.Translate(0, (float)rect.Height);
                canvas.Scale(1, -1);
            }
            var alignment = text.ParagraphStyleAt(0)?.Alignment ?? NSTextAlignment.Natural;
            float y = 0;
            foreach (var line in Lines(text))
            {
                var (width, height, ascent) = Measure(line);
                var x = alignment == NSTextAlignment.Center ? ((float)rect.Width - width) / 2 : alignment == NSTextAlignment.Right ? (float)rect.Width - width : 0;
                foreach (var run in line)
                {
                    using (var paint = run.Font.ToPaint())
                    {
                        paint.Color = run.Color.ToSKColor();
                        canvas.DrawText(run.Text, x, y + ascent, paint);
                        x += paint.MeasureText(run.Text);
                    }
                }
                y += height;
            }
            canvas.Restore();
        }
    }
}
