// Stand-in for AppKit's NSImage and NSBitmapImageRep (macOS host): SkiaSharp bitmaps from files, data and drawing, drawn upright into the current context.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CoreGraphics;
using Foundation;
using ImageIO;
using SkiaSharp;

namespace AppKit
{
    /// <summary>
    /// Each image wraps one SkiaSharp bitmap, decoded or made blank on first use at its point size
    /// rounded up to whole pixels. LockFocus pushes a canvas on that bitmap with y growing upward,
    /// and UnlockFocus must follow to pop and dispose that canvas. Drawing maps the source
    /// rectangle from points to pixels and flips the canvas unless a flipped context is to be kept.
    /// </summary>
    public class NSImage : NSObject
    {
        static readonly string[] extensions = { ".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp", ".ico" };
        static readonly Dictionary<string, NSImage> named = new Dictionary<string, NSImage>();
        static readonly Lazy<string[]> files = new Lazy<string[]>(() => Directory.EnumerateFiles(AppContext.BaseDirectory, "*", SearchOption.AllDirectories)
            .Where(f => extensions.Contains(Path.GetExtension(f).ToLowerInvariant())).ToArray());
        SKBitmap bitmap;

        public NSImage(NSData data) : this(CGImageSource.FromData(data).CreateImage(0)?.Bitmap ?? throw new ArgumentException("the data is no image"))
        {
        }

        public NSImage(CGImage cgImage, CGSize size)
        {
            bitmap = cgImage.Bitmap;
            Size = size;
        }

        public NSImage(CGSize size)
        {
            Size = size;
        }

        NSImage(SKBitmap bitmap)
        {
            this.bitmap = bitmap;
            Size = new CGSize(bitmap.Width, bitmap.Height);
        }

        public string Name { get; private set; }
        public CGSize Size { get; set; }
        internal SKBitmap Bitmap => bitmap ??= new SKBitmap(Math.Max(1, (int)Math.Ceiling(Size.Width)), Math.Max(1, (int)Math.Ceiling(Size.Height)));
        public CGImage CGImage => new CGImage(Bitmap);

        // An image file named so in the program's folder or below, with or without its extension.
        public static NSImage ImageNamed(string name)
        {
            lock (named)
            {
                if (!named.TryGetValue(name, out var image))
                {
                    var path = files.Value.FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name || Path.GetFileName(f) == name);
                    var decoded = path == null ? null : SKBitmap.Decode(path);
                    named[name] = image = decoded == null ? null : new NSImage(decoded) { Name = name };
                }
                return image;
            }
        }

        public void LockFocus()
        {
            var canvas = new SKCanvas(Bitmap);
            canvas.Translate(0, Bitmap.Height);
            canvas.Scale(Bitmap.Width / (float)Size.Width, -Bitmap.Height / (float)Size.Height);
            NSGraphicsContext.Push(new NSGraphicsContext(canvas));
        }

        public void UnlockFocus()
        {
            var context = NSGraphicsContext.CurrentContext;
            NSGraphicsContext.Pop();
            context.Canvas.Dispose();
        }

        // Upright whatever the context's flippedness, as -drawInRect: does.
        public void Draw(CGRect rect) => Draw(rect, new CGRect(0, 0, Size.Width, Size.Height), NSCompositingOperation.SourceOver, 1, true);

        // Flipped contexts get the image upside down, as AppKit does with this call.
        public void DrawInRect(CGRect dstRect, CGRect srcRect, NSCompositingOperation operation, nfloat delta) =>
            Draw(dstRect, srcRect.Width == 0 || srcRect.Height == 0 ? new CGRect(0, 0, Size.Width, Size.Height) : srcRect, operation, delta, false);

        void Draw(CGRect dst, CGRect src, NSCompositingOperation operation, nfloat alpha, bool respectFlipped)
        {
            var context = NSGraphicsContext.CurrentContext;
            if (context == null)
            {
                return;
            }
            var canvas = context.Canvas;
            var sx = Bitmap.Width / Size.Width;
            var sy = Bitmap.Height / Size.Height;
            var source = SKRect.Create((float)(src.X * sx), (float)((Size.Height - src.Y - src.Height) * sy), (float)(src.Width * sx), (float)(src.Height * sy));
            canvas.Save();
            canvas.Translate((float)dst.X, (float)dst.Y);
            if (!(context.IsFlipped && respectFlipped))
            {
                canvas.Translate(0, (float)dst.Height);
                canvas.Scale(1, -1);
            }
            using (var paint = new SKPaint { Color = SKColors.White.WithAlpha((byte)(Math.Clamp((double)alpha, 0, 1) * 255)), FilterQuality = SKFilterQuality.Medium })
            {
                // Every other compositing operation draws as SourceOver, unlike AppKit, which
                // honors each one.
                paint.BlendMode = operation == NSCompositingOperation.Copy ? SKBlendMode.Src : operation == NSCompositingOperation.Clear ? SKBlendMode.Clear : SKBlendMode.SrcOver;
                canvas.DrawBitmap(Bitmap, source, SKRect.Create(0, 0, (float)dst.Width, (float)dst.Height), paint);
            }
            canvas.Restore();
        }

        // The bytes are PNG: SkiaSharp writes no TIFF, and every reader here takes either.
        public NSData AsTiff() => new NSData(Bitmap.Encode(SKEncodedImageFormat.Png, 100).ToArray());
    }

    public class NSBitmapImageRep : NSObject
    {
        internal NSBitmapImageRep(SKBitmap bitmap)
        {
            Bitmap = bitmap;
        }

        public NSBitmapImageRep(NSData data) : this(CGImageSource.FromData(data).CreateImage(0)?.Bitmap ?? throw new ArgumentException("the data is no image"))
        {
        }

        internal SKBitmap Bitmap { get; }
        public CGImage CGImage => new CGImage(Bitmap);

        public NSData RepresentationUsingTypeProperties(NSBitmapImageFileType storageType, NSDictionary properties = null)
        {
            var format = storageType == NSBitmapImageFileType.Png ? SKEncodedImageFormat.Png
                : storageType == NSBitmapImageFileType.Jpeg ? SKEncodedImageFormat.Jpeg
                : throw new NotSupportedException($"SkiaSharp writes no {storageType} here");
            // The properties are ignored, so JPEG quality stays 90 whatever
            // NSImageCompressionFactor asks, unlike AppKit.
            return new NSData(Bitmap.Encode(format, 90).ToArray());
        }
    }
}
