namespace CraftNative.Core.Models.Sticker
{
    /// <summary>
    /// Only the family name is kept here; the style lives in StickerFontStyle.
    /// </summary>
    public class StickerFontFamily
    {
        // The family name the platform's font manager knows.
        public string FontFamilySourceName { get; set; }
    }

    /// <summary>
    /// Weight is 5 unless set.
    /// </summary>
    public class StickerFontStyle
    {
        // The platform's font trait bits (italic, bold...).
        public int FontStyle { get; set; }

        // Weight on the platform's 0-15 scale.
        public int FontWeight { get; set; } = 5;
    }
}
