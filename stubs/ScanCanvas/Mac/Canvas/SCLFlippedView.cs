// Stand-in for the maker's drawing engine ScanCanvas (Mac part): the flipped canvas view that draws its Manager and hands the user's input to its tools.
using System;
using AppKit;
using CoreGraphics;
using Foundation;
using ScanCanvas.InputDevices;
using ScanCanvas.Structures;

namespace ScanCanvas.Canvas
{
    public class SCLFlippedView : NSView
    {
        public SCLFlippedView(IntPtr handle) : base(handle)
        {
        }

        public SCLFlippedView(NSCoder coder) : base(coder)
        {
        }

        // Set by the canvas creator when it attaches the Manager.
        public Manager Manager { get; set; }

        public override bool IsFlipped => true;
        public override bool AcceptsFirstResponder() => true;
        public void Invalidate() => NeedsDisplay = true;
        public override void DrawRect(CGRect dirtyRect) => Manager?.Draw(NSGraphicsContext.CurrentContext.Canvas);
        public override void MouseDown(NSEvent theEvent) => Mouse(theEvent, (tools, p, keys) => tools.MouseDown(MouseButton.Left, p.X, p.Y, keys));
        public override void MouseDragged(NSEvent theEvent) => Mouse(theEvent, (tools, p, keys) => tools.MouseDrag(p.X, p.Y, keys));
        public override void MouseUp(NSEvent theEvent) => Mouse(theEvent, (tools, p, keys) => tools.MouseUp(MouseButton.Left, p.X, p.Y, keys));
        public override void RightMouseDown(NSEvent theEvent) => Mouse(theEvent, (tools, p, keys) => tools.MouseDown(MouseButton.Right, p.X, p.Y, keys));
        public override void RightMouseUp(NSEvent theEvent) => Mouse(theEvent, (tools, p, keys) => tools.MouseUp(MouseButton.Right, p.X, p.Y, keys));

        // Command stands for the engine's Control, as the Mac code's own key events do.
        public override void KeyDown(NSEvent theEvent)
        {
            var flags = theEvent.ModifierFlags;
            Manager?.ToolManager.KeyDown(new SCKeyEventArgs(KeyCodeConverter.ToSCKey(theEvent.KeyCode), true, false,
                flags.HasFlag(NSEventModifierMask.ShiftKeyMask), flags.HasFlag(NSEventModifierMask.CommandKeyMask), flags.HasFlag(NSEventModifierMask.AlternateKeyMask)));
        }

        // In view coordinates: points from the view's top-left corner.
        void Mouse(NSEvent theEvent, Action<Tool.ToolManager, CGPoint, ModifierKeyCombination> send)
        {
            if (Manager == null)
            {
                return;
            }
            var flags = theEvent.ModifierFlags;
            var keys = new ModifierKeyCombination(flags.HasFlag(NSEventModifierMask.ControlKeyMask), flags.HasFlag(NSEventModifierMask.AlternateKeyMask),
                flags.HasFlag(NSEventModifierMask.ShiftKeyMask), flags.HasFlag(NSEventModifierMask.CommandKeyMask));
            send(Manager.ToolManager, ConvertPointFromView(theEvent.LocationInWindow, null), keys);
        }
    }
}
