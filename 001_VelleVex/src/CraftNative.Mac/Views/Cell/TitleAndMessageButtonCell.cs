/*
 * Button cell that stacks the image above the title. The drawing area is inset 16 points on every
 * side, the image is placed at Y = 16, and the title sits 8 points below the image.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace CraftNative.Mac.Views.Cell
{
    [Register ("TitleAndMessageButtonCell")]
    public class TitleAndMessageButtonCell : NSButtonCell
    {
        public TitleAndMessageButtonCell (IntPtr handle) : base (handle) 
        {
        }

        public override CGRect DrawingRectForBounds(CGRect theRect)
        {
            return theRect.Inset(16, 16);
        }

        public override CGRect ImageRectForBounds(CGRect theRect)
        {
            CGRect result = base.ImageRectForBounds(theRect);
            // Absolute position, independent of theRect's origin.
            result.Y = 16;
            return result;
        }

        public override CGRect TitleRectForBounds(CGRect theRect)
        {
            CGRect result = base.TitleRectForBounds(theRect);
            // For example, a 32-point-tall image puts the title at 16 + 32 + 8 = 56. Image must be
            // set.
            result.Y = 16 + Image.Size.Height + 8; // 16px top margin, image height and 8px padding for spacing
            return result;
        }
    }
}
