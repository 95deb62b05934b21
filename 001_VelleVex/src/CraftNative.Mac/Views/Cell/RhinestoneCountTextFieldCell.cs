/*
 * Text field cell that paints its whole frame with BackgroundColor, then draws its attributed text
 * inset 9 points on each side and centered vertically with a 2-point shift.
 */
using System;

using Foundation;
using CoreGraphics;
using AppKit;

namespace CraftNative.Mac.Views.Cell
{
    [Register("RhinestoneCountTextFieldCell")]
    public class RhinestoneCountTextFieldCell : NSTextFieldCell
    {
        public RhinestoneCountTextFieldCell(IntPtr handle) : base(handle)
        {
        }

        public override CGRect TitleRectForBounds(CGRect theRect)
        {
            CGRect titleRect = base.TitleRectForBounds(theRect);
            // This narrows the width by 18 and leaves the height unchanged.
            titleRect = titleRect.Inset(9, 0);
            CGSize titleSize = AttributedStringValue.Size;
            // Centering uses the full cell frame. For example, a 24-point-high cell with 16-point
            // text gives Y = theRect.Y - 2 + 4.
            titleRect.Y = theRect.Y - 2 + (theRect.Height - titleSize.Height) / 2;
            return titleRect;
        }

        public override void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
            BackgroundColor.Set();
            NSGraphics.RectFill(cellFrame);

            CGRect textFrame = TitleRectForBounds(cellFrame);
            AttributedStringValue.DrawInRect(textFrame);
        }
    }
}
