using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Algorithm;
using SkiaSharp;

namespace CraftNative.Core.Models
{
    // Tracing an image into cutting lines. The image is traced at a reduced size; paths come in the image's pixels.
    public class ImageTraceManager
    {
        public enum TraceProcType
        {
            COLOR_OPTION,
            OUTLINE_OPTION,
            EIT_OPTION,
        }

        public enum SmoothingLevel
        {
            LOW,
            MEDIUM,
            HIGH,
        }

        public const int ColorCountMinValue = 2;
        public const int ColorCountMaxValue = 8;

        // Longest side, in pixels, of the image as it is traced.
        const int TraceSize = 400;

        readonly int width;
        readonly int height;
        readonly float scale;
        // Per traced pixel: its gray level (0 to 15), or -1 when transparent.
        readonly int[] grays;

        public ImageTraceManager(SKBitmap image)
        {
            Image = image;
            scale = Math.Max(1, Math.Max(image.Width, image.Height) / (float)TraceSize);
            width = Math.Max(1, (int)(image.Width / scale));
            height = Math.Max(1, (int)(image.Height / scale));
            using (var small = image.Resize(new SKImageInfo(width, height), SKFilterQuality.Medium))
            {
                grays = Enumerable.Range(0, width * height).Select(i => Gray(small.GetPixel(i % width, i / width))).ToArray();
            }
        }

        public SKBitmap Image { get; }

        // Width of the area pen's strokes, in the image's pixels.
        public float PenWidth => Math.Max(Image.Width, Image.Height) / 20f;

        // One path per color of the image reduced to its `colorCount` most common grays of 1% of the image or more
        // (each pixel taking the nearest of them); the background's (the top-left pixel's) only when asked.
        public List<SKPath> TraceByColor(int colorCount, bool includeBackground)
        {
            var colors = grays.Where(g => g >= 0).GroupBy(g => g).OrderByDescending(g => g.Count()).Where((g, i) => i == 0 || g.Count() * 100 >= grays.Length).Take(colorCount).Select(g => g.Key).ToList();
            var levels = grays.Select(g => g < 0 ? -1 : colors.OrderBy(c => Math.Abs(c - g)).First()).ToArray();
            return colors
                .Where(color => includeBackground || color != levels[0])
                .Select(color => Trace(levels.Select(l => l == color).ToArray()))
                .ToList();
        }

        // The outer edge of all that is not background.
        public List<SKPath> TraceOutline()
        {
            return new List<SKPath> { Trace(FillHoles(Content())) };
        }

        // What of the image lies under the area pen's strokes (in the image's pixels), less the reducing strokes.
        public List<SKPath> TraceArea(IEnumerable<SKPath> added, IEnumerable<SKPath> reduced, bool outerEdgeOnly, SmoothingLevel smoothing)
        {
            using (var marks = new SKBitmap(new SKImageInfo(width, height, SKColorType.Alpha8)))
            using (var canvas = new SKCanvas(marks))
            using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, StrokeWidth = PenWidth, StrokeCap = SKStrokeCap.Round, StrokeJoin = SKStrokeJoin.Round })
            {
                canvas.Clear(SKColors.Transparent);
                canvas.Scale(1 / scale);
                foreach (var path in added) canvas.DrawPath(path, paint);
                paint.BlendMode = SKBlendMode.Clear;
                foreach (var path in reduced) canvas.DrawPath(path, paint);
                canvas.Flush();
                var area = Content().Select((inside, i) => inside && marks.GetPixel(i % width, i / width).Alpha > 0).ToArray();
                var traced = Trace(outerEdgeOnly ? FillHoles(area) : area);
                using (var smooth = new SKPaint { PathEffect = SKPathEffect.CreateCorner(scale * (2 << (int)smoothing)) })
                {
                    return new List<SKPath> { smooth.GetFillPath(traced) ?? traced };
                }
            }
        }

        static int Gray(SKColor c)
        {
            return c.Alpha < 128 ? -1 : (int)(0.3 * c.Red + 0.59 * c.Green + 0.11 * c.Blue) / 16;
        }

        bool[] Content()
        {
            return grays.Select(g => g >= 0 && g != grays[0]).ToArray();
        }

        // Also the parts not reachable from the image's border without crossing the area.
        bool[] FillHoles(bool[] inside)
        {
            var outside = new bool[inside.Length];
            var queue = new Queue<int>(Enumerable.Range(0, inside.Length).Where(i => IsBorder(i) && !inside[i]));
            foreach (var i in queue) outside[i] = true;
            while (queue.Count > 0)
            {
                var i = queue.Dequeue();
                var x = i % width;
                foreach (var n in new[] { x > 0 ? i - 1 : -1, x < width - 1 ? i + 1 : -1, i - width, i + width })
                {
                    if (n < 0 || n >= inside.Length || outside[n] || inside[n]) continue;
                    outside[n] = true;
                    queue.Enqueue(n);
                }
            }
            return outside.Select(o => !o).ToArray();
        }

        bool IsBorder(int i)
        {
            var x = i % width;
            var y = i / width;
            return x == 0 || y == 0 || x == width - 1 || y == height - 1;
        }

        SKPath Trace(bool[] inside)
        {
            var path = ImageTracer.Trace(width, height, (x, y) => inside[y * width + x]);
            path.Transform(SKMatrix.CreateScale(scale, scale));
            return path;
        }
    }
}
