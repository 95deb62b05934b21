/*
 * Draws a sticker template: the base64 ImageData of a StickerTemplateDisplayObject is decoded into
 * an NSImage on each PropertyChanged of that object, and DrawRect paints it with the template text
 * on top as filled glyph outlines. The text outlines are offset, rotated and stretched. ScaleView
 * fits the view into its superview. UpdateOutputImage captures the drawn result as base64 PNG into
 * the same object's OutputData.
 */
using AppKit;
using CoreGraphics;
using CoreText;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using CraftNative.Core.DisplayObjects.Sticker;
using CraftNative.Mac.Utils;
using Foundation;
using MvvmCross.Platform;

namespace CraftNative.Mac.Views.Sticker
{
    [Register("StickerTemplateView")]
    public class StickerTemplateView : NSView
    {
        private NSImage Image;

        private StickerTemplateDisplayObject templateData;

        /// <summary>
        /// A 1x1 size in window coordinates, which ScaleView converts into view space to cancel any
        /// earlier scaling.
        /// </summary>
        private static readonly CGSize unitSize = new CGSize(1f, 1f);

        public StickerTemplateDisplayObject TemplateData
        {
            get
            {
                return this.templateData;
            }
            set
            {
                // Moves the PropertyChanged subscription from the old object to the new one, so
                // only the current template triggers redraws; assigning the same instance does
                // nothing.
                if (value != this.templateData)
                {
                    if (this.templateData != null)
                    {
                        this.templateData.PropertyChanged -= this.TemplateData_PropertyChanged;
                    }
                    this.templateData = value;
                    this.templateData.PropertyChanged += this.TemplateData_PropertyChanged;
                    // Runs the handler at once, so Image is decoded and a redraw is requested
                    // without waiting for a first property change.
                    this.TemplateData_PropertyChanged(null, null);
                }
            }
        }

        public StickerTemplateView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        public StickerTemplateView(StickerTemplateDisplayObject template) : base()
        {
            Initialize();
            TemplateData = template;
            Frame = new CGRect(0, 0, TemplateData.ImageWidth, TemplateData.ImageHeight);
        }

        public StickerTemplateView(CGSize size) : base()
        {
            Initialize();
            Frame = new CGRect(0, 0, size.Width, size.Height);
        }

        [Export("initWithCoder:")]
        public StickerTemplateView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        void ReleaseDesignerOutlets()
        {
        }

        private void TemplateData_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any property change rebuilds Image from ImageData, even when only text properties
            // changed; characters outside base64 are skipped during decoding.
            Image = new NSImage(new NSData(TemplateData.ImageData, NSDataBase64DecodingOptions.IgnoreUnknownCharacters));
            NeedsDisplay = true;
        }

        public void UpdateOutputImage()
        {
            // Renders the current drawing into a cached bitmap, then converts it through TIFF into
            // a bitmap rep that can be written as PNG.
            var rep = this.BitmapImageRepForCachingDisplayInRect(Frame);
            this.CacheDisplay(Frame, rep);
            var bitmapImageRep = new NSBitmapImageRep(new NSImage(rep.CGImage, Frame.Size).AsTiff());

            var imageData = bitmapImageRep.RepresentationUsingTypeProperties(NSBitmapImageFileType.Png);
            var base64 = imageData.GetBase64EncodedString(NSDataBase64EncodingOptions.None);
            TemplateData.OutputData = base64;
        }

        public void ScaleView()
        {
            SetFrameSize(new CGSize(TemplateData.ImageWidth, TemplateData.ImageHeight));
            CGSize size = Superview.Frame.Size;
            // The fit factor is the superview width over the template's longer side; for example,
            // a 600x400 template in a 300x300 superview gives 0.5.
            nfloat scale = size.Width / (nfloat)Math.Max(Frame.Width, Frame.Height);
            // Scaling by the window-space unit size, expressed in view space, undoes the scale
            // from an earlier call, so repeated calls do not compound.
            ScaleUnitSquareToSize(ConvertSizeFromView(unitSize, null));
            ScaleUnitSquareToSize(new CGSize(scale, scale));
            // Centers the scaled image: with the numbers above, xOffset is (300 - 600*0.5)/2 = 0
            // and yOffset is (300 - 400*0.5)/2 = 50.
            var xOffset = (size.Width - (Frame.Width * scale)) / 2.0f;
            var yOffset = (size.Height - (Frame.Height * scale)) / 2.0f;
            SetFrameOrigin(new CGPoint(xOffset, yOffset));
            Display();
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            Image.Draw(new CGRect(0, 0, Frame.Width, Frame.Height));

            if (string.IsNullOrWhiteSpace(TemplateData.Text))
            {
                return;
            }
            var aString = new Foundation.NSMutableAttributedString(TemplateData.Text);
            var range = new Foundation.NSRange(0, aString.Length);

            NSFont font = NSFontManager.SharedFontManager.FontWithFamily(
                TemplateData.FontFamily.FontFamilySourceName,
                (NSFontTraitMask)TemplateData.FontStyle.FontStyle,
                (nint)TemplateData.FontStyle.FontWeight,
                (nfloat)TemplateData.FontSize
            );
            aString.AddAttribute(NSStringAttributeKey.Font, font, range);
            aString.AddAttribute(NSStringAttributeKey.ForegroundColor, ColorUtil.ConvertNSColorFromString(TemplateData.FontColor), range);

            // TextY counts down from the top of the image, while AppKit's y axis points up, so it
            // is flipped: with ImageHeight 400 and TextY 100, the text origin is at y 300.
            var position = new CGPoint(TemplateData.TextX, TemplateData.ImageHeight - TemplateData.TextY);
            DrawTextPath(aString, position);
        }

        private void DrawTextString(Foundation.NSMutableAttributedString str, CGPoint position)
        {
            var originX = position.X + (str.Size.Width / 2f);
            var originY = position.Y + (str.Size.Height / 2f);

            NSAffineTransform t = new NSAffineTransform();
            t.Translate(originX, originY);
            t.Translate((nfloat)TemplateData.TextOffsetX, (nfloat)TemplateData.TextOffsetY);
            t.RotateByDegrees(-(nfloat)TemplateData.TextAngle);
            t.Scale((nfloat)TemplateData.TextStretch, 1.0f);
            t.Translate(-originX, -originY);
            t.Concat();

            str.DrawString(position);
        }

        private void DrawTextPath(Foundation.NSMutableAttributedString str, CGPoint position)
        {
            NSBezierPath textPath = GetTextPath(str);

            // The outline path is built at the origin, so half its bounds gives the center of the
            // text relative to position.
            var originX = position.X + (textPath.Bounds.Width / 2f);
            var originY = position.Y + (textPath.Bounds.Height / 2f);

            NSAffineTransform t = new NSAffineTransform();
            // NSAffineTransform applies later calls to points first. The path is moved to position
            // and its center is brought to the origin. It is then stretched horizontally by
            // TextStretch, rotated by the negated TextAngle (clockwise for positive values), moved
            // back and shifted by TextOffsetX.
            t.Translate(originX, originY);
            // We need to offset X after translation because the translation
            // point is non specific to the text.
            // e.g. Translation point may be in between two words. 
            // e.g. Translation may be applied on an empty string.
            t.Translate((nfloat)TemplateData.TextOffsetX, 0);
            t.RotateByDegrees(-(nfloat)TemplateData.TextAngle);
            t.Scale((nfloat)TemplateData.TextStretch, 1.0f);
            t.Translate(-originX, -originY);

            t.Translate(position.X, position.Y);
            textPath.TransformUsingAffineTransform(t);

            // The path carries none of the string's attributes, so the fill color is read again
            // from FontColor.
            ColorUtil.ConvertNSColorFromString(TemplateData.FontColor).SetFill();
            textPath.Fill();
        }

        /// <summary>
        /// Builds one path from every glyph in the line, laying the glyphs left to right along y 0
        /// with a pen position sx that advances by each glyph's width.
        /// </summary>
        private NSBezierPath GetTextPath(Foundation.NSAttributedString text)
        {
            double sx = 0;
            var glyphPathList = new List<NSBezierPath>();
            var textLine = new CoreText.CTLine(text);

            foreach (var run in textLine.GetGlyphRuns())
            {
                //Font associated with run
                NSFont font = NSFont.FromFontName(run.GetAttributes().Font.FullName, run.GetAttributes().Font.Size);
                foreach (var glyphID in run.GetGlyphs())
                {
                    var glyphPath = new NSBezierPath();
                    glyphPath.LineCapStyle = NSLineCapStyle.Round;
                    // Each glyph outline starts at the current pen position; for example, advances
                    // of 10 and 12 place the second glyph at x 10 and the third at x 22.
                    glyphPath.MoveTo(new CGPoint(sx, 0));

                    if (CommonUtil.IsAfterHighSierra)
                    {
                        glyphPath.AppendPathWithCGGlyph(glyphID, font);
                    }
                    else
                    {
                        glyphPath.AppendPathWithGlyphs(new uint[] { glyphID }, font);
                    }

                    sx += font.AdvancementForGlyph(glyphID).Width;
                    // A negative running advance is clamped, so the pen never sits left of the
                    // origin.
                    if (sx < 0) sx = 0;
                    glyphPathList.Add(glyphPath);
                }
            }
            var returnPath = new NSBezierPath();
            foreach (var bp in glyphPathList)
            {
                returnPath.AppendPath(bp);
            }
            return returnPath;
        }
    }
}
