using System;
using AppKit;
using CraftNative.Mac.Views.Cell;
using Foundation;

namespace CraftNative.Mac.Views.CustomControl
{
    // A shape button of the object panel that can be dragged onto the canvas: the drag carries its section and position.
    [Register("DraggableButton")]
    public class DraggableButton : NSButton, INSDraggingSource
    {
        public DraggableButton(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public DraggableButton(NSCoder coder) : base(coder)
        {
        }

        public int Section { get; set; }

        public int Position { get; set; }

        public override void MouseDragged(NSEvent theEvent)
        {
            BeginDraggingSession(new[] { new NSDraggingItem(new DraggedObject(Section, Position)) }, theEvent, this);
        }
    }
}
