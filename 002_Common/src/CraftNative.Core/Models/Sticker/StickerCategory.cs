namespace CraftNative.Core.Models.Sticker
{
    // The groups the sticker templates are shown in.
    public enum StickerCategory
    {
        Frame,
        OnePoint,
        Border,
        Other,
    }
}
