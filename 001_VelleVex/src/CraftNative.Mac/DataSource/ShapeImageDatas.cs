/*
 * Pre-renders a thumbnail for every object in every category and keeps them in static lists for
 * the collection-view data sources. allShapeList is nested as category, then subcategory, then
 * item, and objectCategoryList holds each category's type at the matching index. GetShapes looks a
 * type up by that index. The thumbnail method is chosen by ObjectCategoryId: a SkiaSharp-drawn
 * path, a named image resource, or SVG paths drawn into an offscreen view.
 */
using AppKit;
using BCL.Core.Model;
using CoreGraphics;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using Foundation;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Figure.Svg.PathData;
using ScanCanvas.Geometry;
using ScanCanvas.Structures;
using System;
using System.Collections.Generic;
using System.IO;

namespace CraftNative.Mac.DataSource
{
    public class ShapeImageDatas
    {
        private static List<List<List<NSImage>>> allShapeList;
        private static List<MajorShapeTypes> objectCategoryList;

        /// <summary>
        /// Rebuilds both lists from scratch, so a second call replaces every earlier image. The
        /// lists stay parallel because each category adds one entry to both.
        /// </summary>
        public static void CreateAllShapeList(ObjectViewModel vm)
        {
            allShapeList = new List<List<List<NSImage>>>();
            objectCategoryList = new List<MajorShapeTypes>();
            foreach (var category in vm.ObjectCategoryCollection)
            {
                objectCategoryList.Add(category.Type);
                CGSize maxSize;
                if (CommonUtil.IsSierra) {
                    // Only when CommonUtil.IsSierra is true is the thumbnail capped at a per-type
                    // maximum size; otherwise CGSize.Empty is passed.
                    maxSize = getMaxImageSize(category.Type);
                } else {
                    // OS10.12以前は画像サイズの縮小がかかっていたので、それに合わせる。
                    maxSize = CGSize.Empty;
                }
                var subCategoryList = new List<List<NSImage>>();
                foreach (var subCategory in category.SubCategories)
                {
                    var imageList = new List<NSImage>();
                    foreach (var data in subCategory.ObjectDatas)
                    {
                        imageList.Add(GetThumbnail(data, maxSize));
                    }
                    subCategoryList.Add(imageList);
                }
                allShapeList.Add(subCategoryList);
            }
        }

        /// <summary>
        /// Ids 1, 2, 3 and 10 draw a single path with the stroke width multiplied by 4. Ids 5 and
        /// 11 load a named image, and ids 6 to 8 draw SVG paths in the data's own colors. Id 9 uses
        /// each path's SVG colors, and any other id gives a null image.
        /// </summary>
        private static NSImage GetThumbnail(ObjectData data, CGSize maxSize) {
            switch (data.ObjectCategoryId) {
                case 1:
                case 2:
                case 3:
                case 10:
                    return SkiaSharpUtil.CreateImageFromPath(data.Data, data.Fill, data.Stroke, data.StrokeWidth * 4,
                        data.ThumbnailWidth, data.ThumbnailHeight, maxSize);
                case 5:
                case 11:
                    return CreateImageContent(data);
                case 6:
                case 7:
                case 8:
                    return CreateMultiPathImage(data, false);
                case 9:
                    return CreateMultiPathImage(data, true);
                case 12:
                    // データがない場合はデフォルトを取得
                    if (string.IsNullOrEmpty(data.ThumbnailFilePath)) {
                        return CreateMultiPathImage(data, false);
                    }
                    return CreateImageContent(data);
                default:
                    return null;
            }
        }

        private static NSImage CreateImageContent(ObjectData data) {
            // The image is looked up by file name without folder or extension, so
            // "thumbs/star.png" looks up "star".
            return NSImage.ImageNamed(Path.GetFileNameWithoutExtension(data.ThumbnailFilePath));
        }

        private static NSImage CreateMultiPathImage(ObjectData objectData, bool useSVGProperty) {
            // Ungroup flattens the parsed SVG groups, and only SvgPathData entries are drawn;
            // other element types are skipped.
            var svgData = SvgParser.ParseXml(objectData.SvgData).PathDataList.Ungroup();

            NSLineJoinStyle lineJoinStyle;
            // If StrokeLineJoin does not parse, TryParse leaves the style at the enum's default
            // value, which is Miter.
            Enum.TryParse(objectData.StrokeLineJoin, out lineJoinStyle);
            var rect = new ScanCanvas.Structures.Rect();
            var multiPathData = new List<PathData>();

            foreach (var pathData in svgData) {
                var svgPathData = pathData as SvgPathData;
                if (svgPathData != null) {
                    var singlePathData = new PathData();
                    singlePathData.Path = Util.ToNativePathGeometry(new PathGeometry(svgPathData.Segments.Figures),
                        FillRule.EvenOdd, 1);
                    if (useSVGProperty) {
                        singlePathData.Fill = ColorUtil.ConvertNSColorFromlong(svgPathData.FillColor);
                        singlePathData.Stroke = ColorUtil.ConvertNSColorFromlong(svgPathData.StrokeColor);
                    }
                    else {
                        singlePathData.Fill = objectData.Fill.ConvertNSColorFromString();
                        singlePathData.Stroke = objectData.Stroke.ConvertNSColorFromString();
                    }
                    singlePathData.Path.LineWidth = objectData.StrokeWidth;
                    singlePathData.Path.MiterLimit = 4;
                    singlePathData.Path.LineJoinStyle = lineJoinStyle;
                    multiPathData.Add(singlePathData);

                    // The union collects the bounds of all drawn paths, which sets the thumbnail
                    // scale and size.
                    rect = ScanCanvas.Structures.Rect.Union(rect, svgPathData.Segments.Bounds);
                }
            }

            var halfStroke = (nfloat)objectData.StrokeWidth / 2;
            // The bounds grow by half the stroke width so that strokes on the outer edge stay
            // inside the image.
            rect = ScanCanvas.Structures.Rect.Inflate(rect, halfStroke);
            // Scales to fit the thumbnail box while keeping the aspect ratio. Inflated bounds of
            // 102×52 in a 48×48 box give min(0.47, 0.92) ≈ 0.47, so the view is about 48×24.5.
            var scale = (nfloat)Math.Min(objectData.ThumbnailWidth / rect.Width, objectData.ThumbnailHeight / rect.Height);
            var affine = new NSAffineTransform();
            affine.Scale(scale, scale);
            affine.Translate(halfStroke, halfStroke);
            foreach (var singlePathData in multiPathData) {
                singlePathData.Path.TransformUsingAffineTransform(affine);
                // The line width is scaled by the same factor, so the stroke keeps its thickness
                // relative to the shape.
                singlePathData.Path.LineWidth = objectData.StrokeWidth * scale;
            }
            var view = new MultiPathThumbnailView(new CGSize(rect.Width * scale, rect.Height * scale), multiPathData);
            return view.ToNSImage(view.Frame.Size);
        }

        /// <summary>
        /// The struct is copied in each foreach, but its fields are references, so drawing uses the
        /// same path and color objects.
        /// </summary>
        private struct PathData {
            internal NSBezierPath Path;
            internal NSColor Stroke;
            internal NSColor Fill;
        }

        private class MultiPathThumbnailView : NSView {
            private IEnumerable<PathData> Items;

            public MultiPathThumbnailView(CGSize size, IEnumerable<PathData> pathDatas) : base(new CGRect(new CGPoint(0, 0), size)) {
                Items = pathDatas;
            }

            /// <summary>
            /// A flipped view puts the origin at the top left with y growing downward, the same
            /// direction SVG coordinates use.
            /// </summary>
            public override bool IsFlipped => true;

            public override void DrawRect(CGRect dirtyRect) {
                foreach (var item in Items) {
                    // Each path is stroked before it is filled, so the fill paints over the inner
                    // half of its stroke.
                    item.Stroke.SetStroke();
                    item.Path.Stroke();
                    item.Fill.SetFill();
                    item.Path.Fill();
                }
            }

            public NSImage ToNSImage(CGSize size) {
                // CacheDisplay draws the view into a bitmap without placing it in a window, which
                // turns DrawRect's output into an NSImage.
                var rep = this.BitmapImageRepForCachingDisplayInRect(this.Frame);
                this.CacheDisplay(this.Frame, rep);
                return new NSImage(rep.CGImage, size);
            }
        }

        /// <summary>
        /// Only text, launcher and snippet types have their own limits; every other type is capped
        /// at 48×48.
        /// </summary>
        private static CGSize getMaxImageSize(MajorShapeTypes type) {
            switch (type) {
                case MajorShapeTypes.MAJOR_TYPE_TEXT:
                    return new CGSize(192, 45);
                case MajorShapeTypes.MAJOR_TYPE_LAUNCHER:
                    return new CGSize(124, 62);
                case MajorShapeTypes.MAJOR_TYPE_SNIPPET:
                    return new CGSize(214, 214);
                default:
                    return new CGSize(48, 48);
            }
        }

        public static List<List<NSImage>> GetShapes(MajorShapeTypes type)
        {
            // Returns null for a type that is not in the list.
            var index = objectCategoryList.FindIndex(x => x == type);
            return index == -1 ? null : allShapeList[index];
        }
    }
}
