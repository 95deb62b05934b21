// Stand-in for the maker's drawing engine ScanCanvas: canvas objects (free-forms and groups) and their figures.
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Figure
{
    public abstract class SCObject : IScanCanvasObject
    {
        public string Name { get; set; }
        public bool Visible { get; set; } = true;
        public bool Locked { get; set; }

        public abstract Rect Bounds { get; }

        public IFreeForm AsFreeForm() => this as IFreeForm;
        public IGroup AsGroup() => this as IGroup;
        public bool IsGroup() => this is IGroup;

        public abstract void Transform(SKMatrix matrix);
    }

    // The shape of a free-form: a path, a text turned into a path, or an image placed by a matrix.
    public class SCFigure
    {
        SKBitmap bitmap;

        public SKPath Path { get; set; } = new SKPath();

        public string Text { get; set; }
        public string FontName { get; set; }
        public string FontStyle { get; set; }
        public double FontSize { get; set; }
        public bool IsText => Text != null;

        // Encoded image file data, and the matrix from its pixels to the canvas.
        public byte[] ImageData { get; set; }
        public SKMatrix ImageMatrix { get; set; } = SKMatrix.Identity;
        public bool IsImage => ImageData != null;

        public SKBitmap Bitmap => bitmap ?? (bitmap = IsImage ? SKBitmap.Decode(ImageData) : null);

        public string Base64ThumbnailImage
        {
            get
            {
                if (Bitmap == null) return null;
                var scale = Math.Min(1f, 128f / Math.Max(Bitmap.Width, Bitmap.Height));
                var info = new SKImageInfo(Math.Max(1, (int)(Bitmap.Width * scale)), Math.Max(1, (int)(Bitmap.Height * scale)));
                using (var small = Bitmap.Resize(info, SKFilterQuality.Medium))
                using (var data = small.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return Convert.ToBase64String(data.ToArray());
                }
            }
        }

    }

    public class FreeForm : SCObject, IFreeForm
    {
        public FreeForm(SCFigure figure)
        {
            Figure = figure;
        }

        public SCFigure Figure { get; }
        public LineProp LineProp { get; } = new LineProp();
        public bool IsRhinestone { get; set; }
        public bool IsPierce => LineProp.CutDraw == CutDrawType.PERFORATION;
        public bool IsGuideLine { get; set; }
        public bool IsImage => Figure.IsImage;
        public uint FillColor { get; set; }
        public uint StrokeColor { get; set; } = 0xFF000000;

        public override Rect Bounds => Rect.FromSK(Figure.Path.TightBounds);

        public void SetFillColor(uint argb) => FillColor = argb;
        public void SetStrokeColor(uint argb) => StrokeColor = argb;

        public override void Transform(SKMatrix matrix)
        {
            Figure.Path.Transform(matrix);
            if (IsImage)
            {
                Figure.ImageMatrix = matrix.PreConcat(Figure.ImageMatrix);
            }
        }

        // A free-form with the same attributes and the given path.
        public FreeForm WithPath(SKPath path)
        {
            var copy = new FreeForm(new SCFigure { Path = path })
            {
                Name = Name,
                IsRhinestone = IsRhinestone,
                FillColor = FillColor,
                StrokeColor = StrokeColor,
            };
            copy.LineProp.CutDraw = LineProp.CutDraw;
            return copy;
        }
    }

    public class Group : SCObject, IGroup
    {
        public ObjectCollection Items { get; } = new ObjectCollection();

        public override Rect Bounds => Items.Items.Aggregate(new Rect(), (r, o) => Rect.Union(r, o.Bounds));

        public override void Transform(SKMatrix matrix)
        {
            foreach (SCObject item in Items.Items)
            {
                item.Transform(matrix);
            }
        }
    }

    public static class FreeFormBuilder
    {
        // A free-form of the given figures, not yet on the canvas.
        public static IFreeForm Create(IManager manager, bool closed, PathSegmentCollections segments)
        {
            var path = segments.ToSKPath();
            if (closed && path.PointCount > 0 && !path.IsEmpty)
            {
                path = CloseAll(path);
            }
            return new FreeForm(new SCFigure { Path = path });
        }

        static SKPath CloseAll(SKPath path)
        {
            var result = new SKPath();
            foreach (var figure in new PathSegmentCollections(path).Figures)
            {
                result.AddPath(figure.Path);
                result.Close();
            }
            return result;
        }

        public static FreeForm Create(SKPath path, CutDrawType cutDraw)
        {
            var freeForm = new FreeForm(new SCFigure { Path = path });
            freeForm.LineProp.CutDraw = cutDraw;
            return freeForm;
        }
    }
}
