// Stand-in for CoreText (macOS host): CTFont over a SkiaSharp typeface, and CTLine's glyph runs of an attributed string.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using SkiaSharp;

namespace CoreText
{
    public enum CTFontStylisticClass : uint
    {
        None = 0,
        Symbolic = 12u << 28,
    }

    public class CTFontTraits
    {
        internal CTFontTraits(CTFontStylisticClass stylisticClass)
        {
            StylisticClass = stylisticClass;
        }

        public CTFontStylisticClass StylisticClass { get; }
    }

    public class CTFont
    {
        public CTFont(string name, nfloat size) : this(NSFont.FromFontName(name, size) ?? NSFont.SystemFontOfSize(size))
        {
        }

        internal CTFont(NSFont font)
        {
            Font = font;
        }

        internal NSFont Font { get; }
        public string FullName => Font.FontName;
        public nfloat Size => Font.PointSize;

        // A font without glyphs for plain Latin letters is a symbol font.
        public CTFontTraits GetTraits() =>
            new CTFontTraits(Font.Typeface.ContainsGlyphs("AaZz") ? CTFontStylisticClass.None : CTFontStylisticClass.Symbolic);
    }

    public class CTStringAttributes
    {
        internal CTStringAttributes(CTFont font)
        {
            Font = font;
        }

        public CTFont Font { get; }
    }

    public class CTRun
    {
        readonly string text;
        readonly CTFont font;

        internal CTRun(string text, CTFont font)
        {
            this.text = text;
            this.font = font;
        }

        public CTStringAttributes GetAttributes() => new CTStringAttributes(font);

        /// <summary>
        /// Glyphs come from the font's character map, one per code point, unshaped and with no
        /// fallback font; CoreText shapes each run and moves characters the font lacks into runs of
        /// a fallback font, so its glyph arrays can differ.
        /// </summary>
        public ushort[] GetGlyphs()
        {
            using (var skFont = font.Font.ToSKFont())
            {
                var glyphs = new ushort[skFont.CountGlyphs(text)];
                skFont.GetGlyphs(text, glyphs);
                return glyphs;
            }
        }
    }

    public class CTLine
    {
        readonly List<CTRun> runs;

        public CTLine(NSAttributedString value)
        {
            runs = value.Runs(0, value.Value.Length).Select(r => new CTRun(value.Value.Substring(r.Start, r.Length), new CTFont(r.Font))).ToList();
        }

        public CTRun[] GetGlyphRuns() => runs.ToArray();
    }
}
