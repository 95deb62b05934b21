/*
 * Keeps one floating panel with two read-only text fields, the title above the comment, and places
 * it so its top edge sits at the bottom-left corner of a given view on screen; the text properties
 * pass straight to the fields.
 */
using System;
using AppKit;
using CoreGraphics;

namespace CraftNative.Mac.Views.CustomTooltip
{
    // A tooltip in a small panel of its own: a title over a comment, shown under the view it tells about.
    public class CustomTooltipWindowController : NSWindowController
    {
        const int Width = 260, LineHeight = 20;
        readonly NSTextField title = new NSTextField { Frame = new CGRect(10, LineHeight + 10, Width - 20, LineHeight), Editable = false, Identifier = "tooltipTitle" };
        readonly NSTextField comment = new NSTextField { Frame = new CGRect(10, 5, Width - 20, LineHeight), Editable = false, Identifier = "tooltipComment" };

        public CustomTooltipWindowController()
        {
            Window = new NSPanel();
            // The panel is 55 points tall: the comment spans y 5–25 and the title 30–50, leaving 5
            // points above.
            Window.SetFrame(new CGRect(0, 0, Width, 2 * LineHeight + 15), false);
            Window.ContentView.AddSubview(title);
            Window.ContentView.AddSubview(comment);
        }

        public string TooltipTitle
        {
            get => title.StringValue;
            set => title.StringValue = value;
        }

        public string TooltipComment
        {
            get => comment.StringValue;
            set => comment.StringValue = value;
        }

        public void ShowTooltip(NSView view)
        {
            var corner = view.ConvertPointToView(new CGPoint(0, view.IsFlipped ? view.Bounds.Height : 0), null);
            var frame = Window.Frame;
            // The window's screen origin plus the corner's window coordinates gives the screen
            // point, and subtracting the panel height hangs the panel below it.
            Window.SetFrame(new CGRect(view.Window.Frame.X + corner.X, view.Window.Frame.Y + corner.Y - frame.Height, frame.Width, frame.Height), true);
            Window.OrderFront(null);
        }

        public void HideTooltip()
        {
            Window.OrderOut(null);
        }
    }
}
