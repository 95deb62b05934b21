/*
 * Renders SVG path data with SkiaSharp. CreateImageFromPath draws the path on a surface sized to
 * the path's bounds, turns the encoded result into an NSImage and fits it to a thumbnail box,
 * optionally centered on a larger image. DrawPathOnCanvas paints a path onto a canvas the caller
 * supplies. Colors arrive as "#RRGGBB" or "#AARRGGBB" strings and are converted to ARGB by
 * convertColor.
 */
using AppKit;
using CoreGraphics;
using Foundation;
using SkiaSharp;
using System;

namespace CraftNative.Mac.Utils
{
    public class SkiaSharpUtil
    {
        /// <summary>
        /// Any ARGB value up to this one has a zero alpha byte and counts as fully transparent, so
        /// DrawPathOnCanvas skips that fill or stroke. "#00FF0000" gives 0x00FF0000 and is skipped;
        /// "#FF0000" becomes 0xFFFF0000 and is drawn.
        /// </summary>
        const uint clearColorMax = 16777215; //0xFFFFFF

        /// <summary>
        /// cws_cshapelib_2.0.0\nativeImp\expapi.cpp:PathShape::getThumbEx関数の180～191行目相当。MS-085
        /// </summary>
        public static NSImage CreateImageFromPath(
            string PathData,
            string fill,
            string stroke,
            double strokewidth,
            int thumbWidth,
            int thumbHeight,
            CGSize imgSize)
        {
            using var pth = SKPath.ParseSvgPathData(PathData);
            //縦横比維持
            int imgWidth, imgHeight;                        //サムネイルのバイトマップの幅および高さを決める
            // The smaller factor decides the fit. A 200 by 50 path in a 100 by 100 thumbnail gives
            // wfactor 0.5 and hfactor 2, so the image becomes 100 wide and 25 high.
            float wfactor = thumbWidth / pth.Bounds.Width, hfactor = thumbHeight / pth.Bounds.Height;
            //# 上下あるいは、左右を空けながら、長辺側に縦横比を維持してフィットさせる
            if (wfactor < hfactor)
            {
                imgWidth = thumbWidth;
                imgHeight = (int)(pth.Bounds.Height * wfactor);
            }
            else
            {
                imgWidth = (int)(pth.Bounds.Width * hfactor);
                imgHeight = thumbHeight;
            }
            //SKBitmapのビットマップサイズSizeと補正値のfloatは切り上げる
            using (var surface = SKSurface.Create((int)Math.Ceiling(pth.Bounds.Width), (int)Math.Ceiling(pth.Bounds.Height), SKImageInfo.PlatformColorType, SKAlphaType.Premul))
            {
                // The surface has the path's bounds size rounded up, not the thumbnail size; the
                // fitted size is applied only when the NSImage is built.
                var canvas = surface.Canvas;

                // サーフェスをクリアする
                canvas.Clear();

                //輪郭線を描くためのpaint
                using var strokePaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    Color = new SKColor(convertColor(stroke)),
                    StrokeWidth = (float)strokewidth,
                    IsAntialias = true
                };


                //塗りつぶし用のpaint
                using var fillPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    Color = new SKColor(convertColor(fill))
                };

                // 塗りつぶし、輪郭線の順にpathを線画します。
                canvas.DrawPath(pth, fillPaint);
                // The stroke is drawn after the fill, so the outline lies on top of it.
                canvas.DrawPath(pth, strokePaint);

                using var snapshot = surface.Snapshot();
                using var data = snapshot.Encode();                     //SkiaSharpの画像
                using var stream = data.AsStream();

                // The encoded bytes are read back through NSData to get an AppKit image.
                var imgData = NSData.FromStream(stream);                //SkiaSharpの画像をNSImageにするための変換
                var baseImage = new NSImage(imgData);                   //最終的な画像

                // imgSizeが指定されていなかったら、元のサイズで返す
                if (imgSize == CGSize.Empty)
                {
                    // With no target size, the image reports the fitted size, such as 100 by 25,
                    // while its pixels stay at the bounds size.
                    return new NSImage(baseImage.CGImage, new CGSize(imgWidth, imgHeight));
                }

                var newImage = new NSImage(imgSize);

                // Centers the fitted image. A 120 by 120 imgSize and a 100 by 25 image give
                // offsets of 10 and 47.5, which the int casts below turn into 10 and 47.
                var destW = (imgSize.Width - imgWidth) / 2;
                var destH = (imgSize.Height - imgHeight) / 2;

                // Drawing goes into newImage between LockFocus and UnlockFocus, and the source
                // rectangle covers the whole base image.
                newImage.LockFocus();
                baseImage.DrawInRect(
                    new CGRect((int)destW, (int)destH, imgWidth, imgHeight), //ここはint限定。
                    new CGRect(0, 0, baseImage.Size.Width, baseImage.Size.Height),
                    NSCompositingOperation.SourceOver, 1.0f);
                newImage.UnlockFocus();
                return newImage;
            }
        }

        public static void DrawPathOnCanvas(SKCanvas canvas, int canvasWidth, int canvasHeight, string path, string strokeColor, string fillColor, double strokeWidth)
        {
            // The canvas is cleared first. Fill and stroke are each drawn only when their color
            // has a nonzero alpha byte, and each parses its own copy of the path.
            canvas.Clear();

            var fillRGB = convertColor(fillColor);
            if (fillRGB > clearColorMax)
            {
                using var fillPath = SKPath.ParseSvgPathData(path);

                using var fillPaint = new SKPaint
                {
                    Style = SKPaintStyle.Fill,
                    IsAntialias = true,
                    Color = new SKColor(fillRGB)
                };
                canvas.DrawPath(fillPath, fillPaint);
            }

            var strokeRGB = convertColor(strokeColor);
            if (strokeRGB > clearColorMax)
            {
                using var strokePath = SKPath.ParseSvgPathData(path);

                using var strokePaint = new SKPaint
                {
                    Style = SKPaintStyle.Stroke,
                    StrokeWidth = (float)strokeWidth,
                    IsAntialias = true,
                    Color = new SKColor(strokeRGB)
                };
                canvas.DrawPath(strokePath, strokePaint);
            }
        }

        /// <summary>
        /// Drops the first character, expected to be '#', without checking it, so an empty string
        /// throws. Six hex digits get an opaque FF alpha, and eight are read as ARGB. Other lengths
        /// are parsed as they are, so "#FFF" gives 0xFFF with a zero alpha. Text that is not hex,
        /// or that needs more than 32 bits, gives 0, which is transparent.
        /// </summary>
        static uint convertColor(string val)
        {
            // # を削除
            var str = val.Substring(1);
            if (str.Length == 6)
            {
                str = "FF" + str;
            }
            uint result;
            if (!uint.TryParse(str, System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out result))
            {
                // 変換できなければ透明
                result = 0x00000000;
            }
            return result;
        }
    }
}
