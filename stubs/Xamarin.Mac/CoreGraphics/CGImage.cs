// Stand-in for CoreGraphics' CGImage and CGColor (macOS host): a SkiaSharp bitmap and an RGBA colour.
using SkiaSharp;

namespace CoreGraphics
{
    public class CGImage
    {
        internal CGImage(SKBitmap bitmap)
        {
            Bitmap = bitmap;
        }

        internal SKBitmap Bitmap { get; }
    }

    public class CGColor
    {
        internal CGColor(SKColor color)
        {
            Color = color;
        }

        internal SKColor Color { get; }
    }
}
