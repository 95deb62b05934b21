// Stand-in for CoreGraphics' CGPoint, CGSize and CGRect (macOS host): plain value geometry in points.
using System;
using System.Globalization;

namespace CoreGraphics
{
    public struct CGPoint : IEquatable<CGPoint>
    {
        public static readonly CGPoint Empty = new CGPoint(0, 0);

        public CGPoint(nfloat x, nfloat y)
        {
            X = x;
            Y = y;
        }

        public nfloat X { get; set; }
        public nfloat Y { get; set; }
        public bool Equals(CGPoint other) => X.Equals(other.X) && Y.Equals(other.Y);
        public override bool Equals(object obj) => obj is CGPoint other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(X, Y);
        public static bool operator ==(CGPoint a, CGPoint b) => a.Equals(b);
        public static bool operator !=(CGPoint a, CGPoint b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0}, Y={1}}}", (double)X, (double)Y);
    }

    public struct CGSize : IEquatable<CGSize>
    {
        public static readonly CGSize Empty = new CGSize(0, 0);

        public CGSize(nfloat width, nfloat height)
        {
            Width = width;
            Height = height;
        }

        public nfloat Width { get; set; }
        public nfloat Height { get; set; }
        public bool Equals(CGSize other) => Width.Equals(other.Width) && Height.Equals(other.Height);
        public override bool Equals(object obj) => obj is CGSize other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(Width, Height);
        public static bool operator ==(CGSize a, CGSize b) => a.Equals(b);
        public static bool operator !=(CGSize a, CGSize b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{Width={0}, Height={1}}}", (double)Width, (double)Height);
    }

    public struct CGRect : IEquatable<CGRect>
    {
        public static readonly CGRect Empty = new CGRect(0, 0, 0, 0);

        public CGRect(nfloat x, nfloat y, nfloat width, nfloat height)
        {
            Location = new CGPoint(x, y);
            Size = new CGSize(width, height);
        }

        public CGRect(CGPoint location, CGSize size)
        {
            Location = location;
            Size = size;
        }

        public CGPoint Location { get; set; }
        public CGSize Size { get; set; }
        public nfloat X { get => Location.X; set => Location = new CGPoint(value, Y); }
        public nfloat Y { get => Location.Y; set => Location = new CGPoint(X, value); }
        public nfloat Width { get => Size.Width; set => Size = new CGSize(value, Height); }
        public nfloat Height { get => Size.Height; set => Size = new CGSize(Width, value); }
        public nfloat GetMinX() => Math.Min(X, X + Width);
        public nfloat GetMaxX() => Math.Max(X, X + Width);
        public nfloat GetMidX() => X + Width / 2;
        public nfloat GetMinY() => Math.Min(Y, Y + Height);
        public nfloat GetMaxY() => Math.Max(Y, Y + Height);
        public nfloat GetMidY() => Y + Height / 2;
        public CGRect Inset(nfloat dx, nfloat dy) => new CGRect(X + dx, Y + dy, Width - 2 * dx, Height - 2 * dy);
        public bool IntersectsWith(CGRect other) => other.GetMinX() < GetMaxX() && GetMinX() < other.GetMaxX() && other.GetMinY() < GetMaxY() && GetMinY() < other.GetMaxY();
        public bool Equals(CGRect other) => Location == other.Location && Size == other.Size;
        public override bool Equals(object obj) => obj is CGRect other && Equals(other);
        public override int GetHashCode() => HashCode.Combine(Location, Size);
        public static bool operator ==(CGRect a, CGRect b) => a.Equals(b);
        public static bool operator !=(CGRect a, CGRect b) => !a.Equals(b);
        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{{X={0},Y={1},Width={2},Height={3}}}", (double)X, (double)Y, (double)Width, (double)Height);
    }
}
