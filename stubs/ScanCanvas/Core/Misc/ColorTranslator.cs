// Stand-in for the maker's drawing engine ScanCanvas: colour strings to ARGB values.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ScanCanvas.Misc
{
    public struct ArgbColor
    {
        readonly long argb;

        public ArgbColor(long argb)
        {
            this.argb = argb & 0xFFFFFFFFL;
        }

        public long ToArgb() => argb;
    }

    public static class ColorTranslator
    {
        static readonly Dictionary<string, long> Named = new Dictionary<string, long>(StringComparer.OrdinalIgnoreCase)
        {
            { "black", 0xFF000000 }, { "white", 0xFFFFFFFF }, { "red", 0xFFFF0000 }, { "green", 0xFF008000 },
            { "blue", 0xFF0000FF }, { "yellow", 0xFFFFFF00 }, { "gray", 0xFF808080 }, { "transparent", 0x00000000 },
        };

        // "#rgb", "#rrggbb", "#aarrggbb" or a basic colour name; otherwise the default value, or an exception when asked.
        public static ArgbColor FromHtml(string html, long defaultArgb, bool throwOnError)
        {
            var text = (html ?? "").Trim();
            if (Named.TryGetValue(text, out var named)) return new ArgbColor(named);
            if (text.StartsWith("#") && long.TryParse(text.Substring(1), NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var value))
            {
                switch (text.Length)
                {
                    case 4:
                        var r = (value >> 8) & 0xF;
                        var g = (value >> 4) & 0xF;
                        var b = value & 0xF;
                        return new ArgbColor(0xFF000000 | (r * 0x11 << 16) | (g * 0x11 << 8) | (b * 0x11));
                    case 7: return new ArgbColor(0xFF000000 | value);
                    case 9: return new ArgbColor(value);
                }
            }
            if (throwOnError) throw new FormatException("Not a colour: " + html);
            return new ArgbColor(defaultArgb);
        }
    }
}
