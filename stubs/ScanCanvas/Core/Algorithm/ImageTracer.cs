// Stand-in for the maker's drawing engine ScanCanvas: tracing areas of an image's pixels into a path.
using System;
using SkiaSharp;

namespace ScanCanvas.Algorithm
{
    public static class ImageTracer
    {
        // The outline of the pixels `inside` picks, built as the union of each row's runs, in pixel units.
        public static SKPath Trace(int width, int height, Func<int, int, bool> inside)
        {
            var runs = new SKPath { FillType = SKPathFillType.Winding };
            for (var y = 0; y < height; y++)
            {
                var start = -1;
                for (var x = 0; x <= width; x++)
                {
                    var isInside = x < width && inside(x, y);
                    if (isInside && start < 0) start = x;
                    if (!isInside && start >= 0)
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
    }
}
