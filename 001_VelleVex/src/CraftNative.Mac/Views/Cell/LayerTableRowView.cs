/*
 * Row view that fills unselected rows white and regular-style selected rows light blue. Both fills
 * stroke a light gray full-width line at y = Bounds.Height.
 */
using AppKit;
using CoreGraphics;

namespace CraftNative.Mac.Views.Cell
{
    public class LayerTableRowView : NSTableRowView
    {
        NSColor lineColor = NSColor.FromRgb(200, 200, 200);
        NSColor selectionColor = NSColor.FromRgb(214, 231, 255);
        NSColor backgroundColor = NSColor.White;

		public override void DrawSelection (CGRect dirtyRect) 
        {
            if (SelectionHighlightStyle == NSTableViewSelectionHighlightStyle.Regular && Selected)
            {
                // Other highlight styles, and unselected rows, fall back to the system selection
                // drawing.
                fillRect(dirtyRect, selectionColor);
            }
			else
			{
				base.DrawSelection(dirtyRect);
			}
        }

        public override void DrawRect (CGRect dirtyRect) 
        {
            // Selected rows defer to the base class here, because their fill comes from
            // DrawSelection.
            if (!Selected)
            {
                fillRect(dirtyRect, backgroundColor);
            }
            else
            {                
                base.DrawRect(dirtyRect);
            }
        }

        /// <summary>
        /// Fills only the dirty rect but always strokes the full-width line, so the separator is
        /// redrawn even on a partial redraw.
        /// </summary>
        void fillRect(CGRect dirtyRect, NSColor color)
        {
            color.Set();
            NSBezierPath.FillRect(dirtyRect);

            lineColor.Set();
            NSBezierPath.StrokeLine(new CGPoint(0, Bounds.Height), new CGPoint(Bounds.Width, Bounds.Height));
        }

        /// <summary>
        /// Always Light, so cell contents draw as if on a light background even when the row is
        /// selected.
        /// </summary>
        public override NSBackgroundStyle InteriorBackgroundStyle
        {
            get{return NSBackgroundStyle.Light;}
        }
    }
}
