// Stand-in for ImageIO's CGImageSource (macOS host): images decoded from data by SkiaSharp.
using System;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace ImageIO
{
    public class CGImageSource
    {
        readonly byte[] data;

        CGImageSource(byte[] data)
        {
            this.data = data;
        }

        public static CGImageSource FromData(NSData data) => new CGImageSource(data.ToArray());

        public CGImage CreateImage(nint index)
        {
            var bitmap = index == 0 ? SKBitmap.Decode(data) : null;
            return bitmap == null ? null : new CGImage(bitmap);
        }
    }
}
