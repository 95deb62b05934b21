namespace CraftNative.Core.Services
{
    // An entry of a font list: a font family, or a separator between groups of them.
    public class FontDisplayInfo
    {
        public FontDisplayInfo(string displayName, bool isSeparator = false)
        {
            DisplayName = displayName;
            IsSeparator = isSeparator;
        }

        public string DisplayName { get; }

        public bool IsSeparator { get; }
    }
}
