// Stand-in for AppKit's NSResponder (macOS host): events passed up the responder chain until a responder takes them.
using System;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// Each event method forwards to NextResponder, which is null here unless a subclass overrides
    /// it.
    /// </summary>
    public class NSResponder : NSObject
    {
        public NSResponder()
        {
        }

        public NSResponder(IntPtr handle) : base(handle)
        {
        }

        public NSResponder(NSCoder coder) : base(coder)
        {
        }

        public virtual NSResponder NextResponder => null;

        // Set when an event went past the end of the chain, as AppKit beeps then.
        internal static bool Unhandled { get; set; }
        public virtual bool AcceptsFirstResponder() => false;
        public virtual bool BecomeFirstResponder() => true;
        public virtual bool ResignFirstResponder() => true;
        public virtual void KeyDown(NSEvent theEvent) => Pass(r => r.KeyDown(theEvent));
        public virtual void KeyUp(NSEvent theEvent) => Pass(r => r.KeyUp(theEvent));
        public virtual void MouseDown(NSEvent theEvent) => Pass(r => r.MouseDown(theEvent));
        public virtual void MouseDragged(NSEvent theEvent) => Pass(r => r.MouseDragged(theEvent));
        public virtual void MouseUp(NSEvent theEvent) => Pass(r => r.MouseUp(theEvent));
        public virtual void RightMouseDown(NSEvent theEvent) => Pass(r => r.RightMouseDown(theEvent));
        public virtual void RightMouseUp(NSEvent theEvent) => Pass(r => r.RightMouseUp(theEvent));
        public virtual void MouseEntered(NSEvent theEvent) => Pass(r => r.MouseEntered(theEvent));
        public virtual void MouseExited(NSEvent theEvent) => Pass(r => r.MouseExited(theEvent));

        void Pass(Action<NSResponder> send)
        {
            if (NextResponder == null)
            {
                // Mouse events are flagged too, where AppKit beeps only for an unhandled key down.
                Unhandled = true;
            }
            else
            {
                send(NextResponder);
            }
        }
    }
}
