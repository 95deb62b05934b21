// Stand-in for the maker's drawing engine ScanCanvas (Mac part): the engine's name for a Mac font.
using AppKit;

namespace ScanCanvas.Text
{
    public class MacFontInfo
    {
        MacFontInfo(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public static MacFontInfo FromNSFont(NSFont font) => new MacFontInfo(font.FontName);
    }
}
