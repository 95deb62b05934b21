// Stand-in for the maker's drawing engine ScanCanvas: tracing the dark parts of an image into a path.
using SkiaSharp;

namespace ScanCanvas.Algorithm
{
    public static class ImageTracer
    {
        // The outline of the pixels darker than `threshold` (0-255, by luminance; transparent counts as light),
        // built as the union of each row's dark runs, in pixel units.
        public static SKPath Trace(SKBitmap bitmap, byte threshold)
        {
            var runs = new SKPath { FillType = SKPathFillType.Winding };
            for (var y = 0; y < bitmap.Height; y++)
            {
                var start = -1;
                for (var x = 0; x <= bitmap.Width; x++)
                {
                    var dark = x < bitmap.Width && IsDark(bitmap.GetPixel(x, y), threshold);
                    if (dark && start < 0) start = x;
                    if (!dark && start >= 0)
                    {
                        runs.AddRect(new SKRect(start, y, x, y + 1));
                        start = -1;
                    }
                }
            }
            using (runs)
            {
                return runs.Simplify() ?? new SKPath();
            }
        }

        static bool IsDark(SKColor c, byte threshold)
        {
            return c.Alpha >= 128 && 0.3 * c.Red + 0.59 * c.Green + 0.11 * c.Blue < threshold;
        }
    }
}
