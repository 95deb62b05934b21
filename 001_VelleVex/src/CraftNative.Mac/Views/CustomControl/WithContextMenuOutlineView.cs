/*
 * Handles a right click itself only when ContextMenuEvent is set; otherwise AppKit's default
 * handling runs.
 */
using System;
using AppKit;
using Foundation;

namespace CraftNative.Mac.Views.CustomControl
{
    // An outline view whose right click selects the row under the mouse and pops up the menu its ContextMenuEvent gives.
    [Register("WithContextMenuOutlineView")]
    public class WithContextMenuOutlineView : NSOutlineView
    {
        public WithContextMenuOutlineView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WithContextMenuOutlineView(NSCoder coder) : base(coder)
        {
        }

        public IOutlineViewContextMenuEvent ContextMenuEvent { get; set; }

        public override void RightMouseDown(NSEvent theEvent)
        {
            if (ContextMenuEvent == null)
            {
                base.RightMouseDown(theEvent);
                return;
            }
            // The window location is converted to this view's coordinates, which both the row
            // lookup and the menu position use.
            var point = ConvertPointFromView(theEvent.LocationInWindow, null);
            var row = GetRow(point);
            // A right click on a row that is already selected keeps the whole selection, and a
            // click below the last row (row -1) selects nothing but still shows the menu.
            if (row >= 0 && !IsRowSelected(row))
            {
                ContextMenuEvent.selectRow(row);
            }
            ContextMenuEvent.getMenuList().PopUpMenu(null, point, this);
        }
    }
}
