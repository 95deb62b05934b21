// Stand-in for AppKit's drawing (macOS host): NSGraphicsContext over a SkiaSharp canvas, NSColor, NSGraphics, NSBezierPath and NSAffineTransform.
using System;
using System.Collections.Generic;
using CoreGraphics;
using Foundation;
using SkiaSharp;

namespace AppKit
{
    public class NSGraphicsContext : NSObject
    {
        [ThreadStatic]
        static Stack<NSGraphicsContext> stack;

        internal NSGraphicsContext(SKCanvas canvas)
        {
            Canvas = canvas;
        }

        public static NSGraphicsContext CurrentContext => stack != null && stack.Count > 0 ? stack.Peek() : null;

        // The SkiaSharp canvas this context draws on: the hook for drawing code of other stand-ins.
        public SKCanvas Canvas { get; }
        internal NSColor Fill { get; set; } = NSColor.Black;
        internal NSColor Stroke { get; set; } = NSColor.Black;

        // True when y grows downwards on the canvas, as in a flipped view.
        internal bool IsFlipped => Canvas.TotalMatrix.ScaleY > 0;
        internal static void Push(NSGraphicsContext context) => (stack ??= new Stack<NSGraphicsContext>()).Push(context);
        internal static void Pop() => stack.Pop();

        internal static SKPaint Paint(NSColor color, bool fill, nfloat width = default) =>
            new SKPaint { Color = color.ToSKColor(), IsAntialias = true, Style = fill ? SKPaintStyle.Fill : SKPaintStyle.Stroke, StrokeWidth = (float)width };
    }

    public class NSColor : NSObject
    {
        internal NSColor(double red, double green, double blue, double alpha)
        {
            RedComponent = red;
            GreenComponent = green;
            BlueComponent = blue;
            AlphaComponent = alpha;
        }

        public nfloat RedComponent { get; }
        public nfloat GreenComponent { get; }
        public nfloat BlueComponent { get; }
        public nfloat AlphaComponent { get; }
        public static NSColor Clear { get; } = new NSColor(0, 0, 0, 0);
        public static NSColor White { get; } = new NSColor(1, 1, 1, 1);
        public static NSColor Black { get; } = new NSColor(0, 0, 0, 1);
        /// <summary>
        /// These named colours are fixed values here, while AppKit's system colours, such as the
        /// control text colour, change with the light or dark appearance.
        /// </summary>
        public static NSColor ControlText { get; } = new NSColor(0, 0, 0, 0.85);
        public static NSColor DisabledControlText { get; } = new NSColor(0, 0, 0, 0.25);
        public static NSColor SelectedContentBackground { get; } = new NSColor(0, 0.39, 0.88, 1);
        public static NSColor FromRgb(int red, int green, int blue) => FromRgba(red, green, blue, 255);
        public static NSColor FromRgba(int red, int green, int blue, int alpha) => new NSColor(red / 255.0, green / 255.0, blue / 255.0, alpha / 255.0);
        public CGColor CGColor => new CGColor(ToSKColor());
        internal SKColor ToSKColor() => new SKColor(Byte(RedComponent), Byte(GreenComponent), Byte(BlueComponent), Byte(AlphaComponent));
        static byte Byte(double component) => (byte)Math.Round(Math.Clamp(component, 0, 1) * 255);

        public void Set()
        {
            SetFill();
            SetStroke();
        }

        public void SetFill()
        {
            if (NSGraphicsContext.CurrentContext != null)
            {
                NSGraphicsContext.CurrentContext.Fill = this;
            }
        }

        public void SetStroke()
        {
            if (NSGraphicsContext.CurrentContext != null)
            {
                NSGraphicsContext.CurrentContext.Stroke = this;
            }
        }
    }

    public static class NSGraphics
    {
        // Fills with the fill colour, replacing what is there, as NSRectFill does.
        public static void RectFill(CGRect aRect)
        {
            var context = NSGraphicsContext.CurrentContext;
            using (var paint = NSGraphicsContext.Paint(context.Fill, true))
            {
                paint.BlendMode = SKBlendMode.Src;
                context.Canvas.DrawRect(aRect.ToSKRect(), paint);
            }
        }

        internal static SKRect ToSKRect(this CGRect rect) => SKRect.Create((float)rect.X, (float)rect.Y, (float)rect.Width, (float)rect.Height);
    }

    public class NSBezierPath : NSObject
    {
        internal SKPath Path { get; } = new SKPath();
        public nfloat LineWidth { get; set; } = 1;
        public nfloat MiterLimit { get; set; } = 10;
        public NSLineJoinStyle LineJoinStyle { get; set; }
        public NSLineCapStyle LineCapStyle { get; set; }

        public NSWindingRule WindingRule
        {
            get => Path.FillType == SKPathFillType.EvenOdd ? NSWindingRule.EvenOdd : NSWindingRule.NonZero;
            set => Path.FillType = value == NSWindingRule.EvenOdd ? SKPathFillType.EvenOdd : SKPathFillType.Winding;
        }

        /// <summary>
        /// Taken from all of the path's points, curve control points included, so a curve can give
        /// a larger rect here than AppKit's bounds, which covers only the drawn curve.
        /// </summary>
        public CGRect Bounds
        {
            get
            {
                var b = Path.Bounds;
                return new CGRect(b.Left, b.Top, b.Width, b.Height);
            }
        }

        public static void FillRect(CGRect rect)
        {
            var path = new NSBezierPath();
            path.Path.AddRect(rect.ToSKRect());
            path.Fill();
        }

        public static void StrokeLine(CGPoint point1, CGPoint point2)
        {
            var path = new NSBezierPath();
            path.MoveTo(point1);
            path.LineTo(point2);
            path.Stroke();
        }

        public void MoveTo(CGPoint point) => Path.MoveTo((float)point.X, (float)point.Y);
        public void LineTo(CGPoint point) => Path.LineTo((float)point.X, (float)point.Y);

        public void CurveTo(CGPoint endPoint, CGPoint controlPoint1, CGPoint controlPoint2) =>
            Path.CubicTo((float)controlPoint1.X, (float)controlPoint1.Y, (float)controlPoint2.X, (float)controlPoint2.Y, (float)endPoint.X, (float)endPoint.Y);

        public void ClosePath() => Path.Close();
        public void AppendPath(NSBezierPath path) => Path.AddPath(path.Path);
        public void AppendPathWithCGGlyph(ushort glyph, NSFont font) => AppendPathWithGlyphs(new uint[] { glyph }, font);

        // Glyph outlines from the current point along the baseline, upright in AppKit's y-up coordinates.
        public void AppendPathWithGlyphs(uint[] glyphs, NSFont font)
        {
            // On an empty path the glyphs start at the origin here, while AppKit raises an
            // exception when the path has no current point.
            var at = Path.LastPoint;
            using (var skFont = font.ToSKFont())
            {
                foreach (var glyph in glyphs)
                {
                    using (var outline = skFont.GetGlyphPath((ushort)glyph) ?? new SKPath())
                    {
                        outline.Transform(SKMatrix.CreateScale(1, -1).PostConcat(SKMatrix.CreateTranslation(at.X, at.Y)));
                        Path.AddPath(outline);
                    }
                    at.X += (float)font.AdvancementForGlyph(glyph).Width;
                }
            }
            Path.MoveTo(at);
        }

        public void TransformUsingAffineTransform(NSAffineTransform aTransform) => Path.Transform(aTransform.Matrix);

        public void Fill()
        {
            var context = NSGraphicsContext.CurrentContext;
            using (var paint = NSGraphicsContext.Paint(context.Fill, true))
            {
                context.Canvas.DrawPath(Path, paint);
            }
        }

        public void Stroke()
        {
            var context = NSGraphicsContext.CurrentContext;
            using (var paint = NSGraphicsContext.Paint(context.Stroke, false, LineWidth))
            {
                paint.StrokeMiter = (float)MiterLimit;
                paint.StrokeJoin = (SKStrokeJoin)(int)LineJoinStyle;
                paint.StrokeCap = (SKStrokeCap)(int)LineCapStyle;
                context.Canvas.DrawPath(Path, paint);
            }
        }
    }

    // Each operation applies before the ones already in the transform, as in AppKit.
    public class NSAffineTransform : NSObject
    {
        internal SKMatrix Matrix { get; private set; } = SKMatrix.Identity;
        public void Translate(nfloat deltaX, nfloat deltaY) => Matrix = Matrix.PreConcat(SKMatrix.CreateTranslation((float)deltaX, (float)deltaY));
        public void Scale(nfloat scaleX, nfloat scaleY) => Matrix = Matrix.PreConcat(SKMatrix.CreateScale((float)scaleX, (float)scaleY));
        public void RotateByDegrees(nfloat angle) => Matrix = Matrix.PreConcat(SKMatrix.CreateRotationDegrees((float)angle));

        public void Concat()
        {
            var matrix = Matrix;
            NSGraphicsContext.CurrentContext?.Canvas.Concat(ref matrix);
        }
    }
}
