/*
 * Fills Fonts from SkiaSharp's default font manager, dropping blank names and names starting with
 * ".", removing duplicates, and sorting case-insensitively. Until Initialize runs, the list is
 * empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CraftNative.Core.Services;
using SkiaSharp;

namespace CraftNative.Core.Models
{
    // The font families installed on this computer, for the text tools.
    public static class FontManager
    {
        public static List<FontDisplayInfo> Fonts { get; private set; } = new List<FontDisplayInfo>();

        public static void Initialize()
        {
            Fonts = SKFontManager.Default.FontFamilies
                .Where(name => !string.IsNullOrWhiteSpace(name) && !name.StartsWith("."))
                .Distinct()
                .OrderBy(name => name, StringComparer.OrdinalIgnoreCase)
                .Select(name => new FontDisplayInfo(name))
                .ToList();
        }
    }
}
