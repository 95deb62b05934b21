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

        NSTextView textEditor;

        public override bool IsFlipped => true;
        public override bool AcceptsFirstResponder() => true;

        public void Invalidate()
        {
            NeedsDisplay = true;
            ShowTextEditor(Manager?.TextObjectCanvasManager.EditingObject);
        }

        // While a text object is typed into, its text is edited in a text view over the canvas.
        void ShowTextEditor(IFreeForm text)
        {
            if (text == null && textEditor != null)
            {
                textEditor.RemoveFromSuperview();
                textEditor = null;
            }
            else if (text != null && textEditor == null)
            {
                var bounds = Manager.CanvasManager.CanvasToView(new Point(text.Bounds.Left, text.Bounds.Top));
                textEditor = new NSTextView { Identifier = "textEditor", Value = text.Figure.Text, Frame = new CGRect(bounds.X, bounds.Y, 200, 40) };
                textEditor.TextDidChange += (sender, e) => Manager.TextObjectCanvasManager.SetText(textEditor.Value);
                textEditor.TextDidEndEditing += (sender, e) => Manager.TextObjectCanvasManager.EndTextEdit();
                AddSubview(textEditor);
                Window?.MakeFirstResponder(textEditor);
            }
        }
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
