// Stand-in for the maker's drawing engine ScanCanvas: points, sizes and rectangles in the engine's unit.
using System;
using SkiaSharp;

namespace ScanCanvas.Structures
{
    public struct Point
    {
        public double X { get; set; }
        public double Y { get; set; }

        public Point(double x, double y)
        {
            X = x;
            Y = y;
        }

        public SKPoint ToSK() => new SKPoint((float)X, (float)Y);
    }

    public struct SCSize
    {
        public double W { get; set; }
        public double H { get; set; }

        public SCSize(double w, double h)
        {
            W = w;
            H = h;
        }
    }

    public struct Rect
    {
        public double Left { get; set; }
        public double Top { get; set; }
        public double Right { get; set; }
        public double Bottom { get; set; }

        public Rect(double left, double top, double width, double height)
        {
            Left = left;
            Top = top;
            Right = left + width;
            Bottom = top + height;
        }

        public double Width => Right - Left;
        public double Height => Bottom - Top;
        public Point TopLeft => new Point(Left, Top);
        public Point Center => new Point((Left + Right) / 2, (Top + Bottom) / 2);
        public bool IsEmpty => Width <= 0 && Height <= 0;

        public Rect Move(Point offset) => new Rect(Left + offset.X, Top + offset.Y, Width, Height);

        public Rect Inflate(double amount) => Inflate(this, amount);

        public bool Contains(Point p) => p.X >= Left && p.X <= Right && p.Y >= Top && p.Y <= Bottom;

        public bool IntersectsWith(Rect r) => r.Left <= Right && r.Right >= Left && r.Top <= Bottom && r.Bottom >= Top;

        public SKRect ToSK() => new SKRect((float)Left, (float)Top, (float)Right, (float)Bottom);

        public static Rect FromSK(SKRect r) => new Rect(r.Left, r.Top, r.Width, r.Height);

        public static Rect Inflate(Rect rect, double amount)
        {
            return new Rect(rect.Left - amount, rect.Top - amount, rect.Width + 2 * amount, rect.Height + 2 * amount);
        }

        public static Rect Union(Rect a, Rect b)
        {
            if (a.IsEmpty) return b;
            if (b.IsEmpty) return a;
            var left = Math.Min(a.Left, b.Left);
            var top = Math.Min(a.Top, b.Top);
            return new Rect(left, top, Math.Max(a.Right, b.Right) - left, Math.Max(a.Bottom, b.Bottom) - top);
        }
    }
}
