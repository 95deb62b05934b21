/*
 * Button whose on/off look is drawn through its backing layer: rounded corners, a one-point
 * border, and a light blue fill and border when ToggledState is true, clear otherwise. Setting
 * ToggledState requests a redraw, and DrawRect applies the layer colors before the normal button
 * drawing.
 */
using System;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using AppKit;

namespace CraftNative.Mac.Views.Cell
{
    [Register("ToggleButton")]
    public class ToggleButton : NSButton
    {
		/// <summary>
		/// Zero mask for HighlightsBy, so the cell adds no pressed highlight of its own.
		/// </summary>
		const nint NSCellNone = 0;
		bool toggleState = false;
		NSColor normalColor = NSColor.Clear;
		NSColor highlightColor = NSColor.FromRgb(214, 231, 255);
		NSColor hightlightBorderColor = NSColor.FromRgb(191, 217, 255);

        public ToggleButton(IntPtr handle) : base(handle)
        {
        }

        public override void AwakeFromNib()
        {
			base.AwakeFromNib();
			// Layer exists only once WantsLayer is set, so this must come before the corner and
			// border settings.
			WantsLayer = true;
			Layer.CornerRadius = 4.0f;
			Layer.BorderWidth = 1f;
			Cell.HighlightsBy = NSCellNone;
		}

		public bool ToggledState
		{
			get { return toggleState; }
			set
			{
				toggleState = value;
				// The colors are applied in DrawRect, so the change shows only after a redraw.
				NeedsDisplay = true;
			}
		}

        public override void DrawRect(CGRect dirtyRect)
        {
            Hidden = true;

            if (ToggledState)
            {
                Layer.BackgroundColor = highlightColor.CGColor; 
                Layer.BorderColor = hightlightBorderColor.CGColor;
            }
            else
            {
                Layer.BackgroundColor = normalColor.CGColor;
                Layer.BorderColor = normalColor.CGColor;
            }

            Hidden = false;
            base.DrawRect(dirtyRect);
        }

    }
}
