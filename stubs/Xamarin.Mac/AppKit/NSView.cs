// Stand-in for AppKit's NSView (macOS host): frame and bounds, the view tree, coordinate conversion, autoresizing, drag destinations.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreAnimation;
using CoreGraphics;
using Foundation;
using SkiaSharp;
using Xamarin.Mac.Host;

namespace AppKit
{
    public class NSView : NSResponder
    {
        CGRect frame;
        CGRect bounds;
        readonly List<NSView> subviews = new List<NSView>();
        readonly List<NSLayoutConstraint> constraints = new List<NSLayoutConstraint>();
        bool wantsLayer;

        public NSView()
        {
        }

        public NSView(CGRect frameRect)
        {
            frame = frameRect;
            bounds = new CGRect(CGPoint.Empty, frameRect.Size);
        }

        public NSView(IntPtr handle) : base(handle)
        {
        }

        public NSView(NSCoder coder) : base(coder)
        {
        }

        // The window whose content view this is.
        internal NSWindow RootWindow { get; set; }
        internal NSViewController ViewController { get; set; }
        internal string[] DraggedTypes { get; private set; } = new string[0];
        public virtual bool IsFlipped => false;
        public bool Hidden { get; set; }
        public string Identifier { get; set; }
        public string ToolTip { get; set; }
        public NSViewResizingMask AutoresizingMask { get; set; }
        public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;
        public bool NeedsDisplay { get; set; }
        public CALayer Layer { get; set; }
        public NSView Superview { get; private set; }
        public NSView[] Subviews => subviews.ToArray();
        public NSWindow Window => RootWindow ?? Superview?.Window;
        public override NSResponder NextResponder => (NSResponder)ViewController ?? (NSResponder)Superview ?? RootWindow;

        // Kept for the code that reads them; this stand-in lays views out by their frames and autoresizing masks.
        public NSLayoutConstraint[] Constraints => constraints.ToArray();
        public virtual void AddConstraint(NSLayoutConstraint constraint) => constraints.Add(constraint);

        public virtual CGRect Frame
        {
            get => frame;
            set
            {
                var old = frame;
                frame = value;
                bounds.Size = old.Width == 0 || old.Height == 0 ? value.Size : new CGSize(bounds.Width * value.Width / old.Width, bounds.Height * value.Height / old.Height);
                if (old.Size != value.Size)
                {
                    ResizeSubviews(old.Size);
                }
            }
        }

        public virtual CGRect Bounds
        {
            get => bounds;
            set => bounds = value;
        }

        public bool WantsLayer
        {
            get => wantsLayer;
            set
            {
                wantsLayer = value;
                Layer ??= value ? new CALayer() : null;
            }
        }

        public virtual void DrawRect(CGRect dirtyRect)
        {
        }

        // There is no window backing store here: a snapshot draws the view when it is asked for.
        public void Display() => NeedsDisplay = false;
        public virtual void AddSubview(NSView aView) => Insert(aView, subviews.Count);
        public void SetFrameSize(CGSize newSize) => Frame = new CGRect(frame.Location, newSize);
        public void SetFrameOrigin(CGPoint newOrigin) => Frame = new CGRect(newOrigin, frame.Size);
        internal bool IsDescendantOf(NSView view) => this == view || Superview != null && Superview.IsDescendantOf(view);
        internal IEnumerable<NSView> Tree() => new[] { this }.Concat(subviews.ToList().SelectMany(v => v.Tree()));
        internal bool IsHiddenOrHasHiddenAncestor => Hidden || Superview != null && Superview.IsHiddenOrHasHiddenAncestor;

        internal void Insert(NSView view, int index)
        {
            var oldWindow = view.Window;
            view.Detach();
            subviews.Insert(Math.Min(index, subviews.Count), view);
            view.Superview = this;
            NSViewController.WindowChanged(view, oldWindow, view.Window);
        }

        public virtual void RemoveFromSuperview()
        {
            var oldWindow = Window;
            if (Superview != null)
            {
                Detach();
                NSViewController.WindowChanged(this, oldWindow, null);
            }
        }

        void Detach()
        {
            if (Window?.FirstResponder is NSView first && first.IsDescendantOf(this))
            {
                Window.MakeFirstResponder(null);
            }
            Superview?.subviews.Remove(this);
            Superview = null;
        }

        public void ReplaceSubviewWith(NSView oldView, NSView newView)
        {
            var index = subviews.IndexOf(oldView);
            oldView.RemoveFromSuperview();
            Insert(newView, index < 0 ? subviews.Count : index);
        }

        public void ScaleUnitSquareToSize(CGSize newUnitSize) =>
            bounds = new CGRect(bounds.X / newUnitSize.Width, bounds.Y / newUnitSize.Height, bounds.Width / newUnitSize.Width, bounds.Height / newUnitSize.Height);

        // Maps this view's bounds coordinates to its superview's, flipping when the two differ.
        internal SKMatrix ToSuperview(bool superFlipped)
        {
            var m = SKMatrix.CreateTranslation((float)frame.X, (float)frame.Y);
            if (superFlipped != IsFlipped)
            {
                m = m.PreConcat(SKMatrix.CreateTranslation(0, (float)frame.Height)).PreConcat(SKMatrix.CreateScale(1, -1));
            }
            var scale = SKMatrix.CreateScale(bounds.Width == 0 ? 1 : (float)(frame.Width / bounds.Width), bounds.Height == 0 ? 1 : (float)(frame.Height / bounds.Height));
            return m.PreConcat(scale).PreConcat(SKMatrix.CreateTranslation(-(float)bounds.X, -(float)bounds.Y));
        }

        internal SKMatrix ToWindow() => Superview == null ? ToSuperview(false) : Superview.ToWindow().PreConcat(ToSuperview(Superview.IsFlipped));

        public CGPoint ConvertPointToView(CGPoint aPoint, NSView aView)
        {
            var p = ToWindow().MapPoint((float)aPoint.X, (float)aPoint.Y);
            return aView == null ? new CGPoint(p.X, p.Y) : aView.ConvertPointFromView(new CGPoint(p.X, p.Y), null);
        }

        public CGPoint ConvertPointFromView(CGPoint aPoint, NSView aView)
        {
            var w = aView == null ? aPoint : aView.ConvertPointToView(aPoint, null);
            var p = ToWindow().Invert().MapPoint((float)w.X, (float)w.Y);
            return new CGPoint(p.X, p.Y);
        }

        public CGSize ConvertSizeFromView(CGSize size, NSView aView)
        {
            var v = aView == null ? new SKPoint((float)size.Width, (float)size.Height) : aView.ToWindow().MapVector((float)size.Width, (float)size.Height);
            var s = ToWindow().Invert().MapVector(v);
            return new CGSize(Math.Abs(s.X), Math.Abs(s.Y));
        }

        // Scrolls the clip view this view is the document of.
        public virtual bool ScrollRectToVisible(CGRect rect)
        {
            // Only a clip view that is the direct superview scrolls, and the new origin is not
            // held inside the document's bounds, unlike AppKit, which also scrolls enclosing clip
            // views further up and keeps the clip view within its document.
            if (!(Superview is NSClipView clip))
            {
                return false;
            }
            var b = clip.Bounds;
            var old = b.Location;
            b.X = rect.X < b.X ? rect.X : rect.GetMaxX() > b.GetMaxX() ? rect.GetMaxX() - b.Width : b.X;
            b.Y = rect.Y < b.Y ? rect.Y : rect.GetMaxY() > b.GetMaxY() ? rect.GetMaxY() - b.Height : b.Y;
            clip.Bounds = b;
            return b.Location != old;
        }

        public NSBitmapImageRep BitmapImageRepForCachingDisplayInRect(CGRect rect) =>
            new NSBitmapImageRep(new SKBitmap(Math.Max(1, (int)Math.Ceiling(rect.Width)), Math.Max(1, (int)Math.Ceiling(rect.Height))));

        public void CacheDisplay(CGRect rect, NSBitmapImageRep bitmapImageRep) => Renderer.Render(this, rect, bitmapImageRep.Bitmap);

        // Springs and struts: a size change is shared evenly by each subview's flexible margins and size.
        void ResizeSubviews(CGSize oldSize)
        {
            (nfloat, nfloat) Spring(nfloat position, nfloat size, nfloat delta, NSViewResizingMask mask, int shift)
            {
                var flexible = Enumerable.Range(0, 3).Select(i => mask.HasFlag((NSViewResizingMask)(1 << (shift + i)))).ToArray();
                var share = delta / Math.Max(1, flexible.Count(f => f));
                return (position + (flexible[0] ? share : 0), size + (flexible[1] ? share : 0));
            }
            foreach (var view in subviews.Where(v => v.TranslatesAutoresizingMaskIntoConstraints && v.AutoresizingMask != NSViewResizingMask.NotSizable).ToList())
            {
                var (x, w) = Spring(view.frame.X, view.frame.Width, frame.Width - oldSize.Width, view.AutoresizingMask, 0);
                var (y, h) = Spring(view.frame.Y, view.frame.Height, frame.Height - oldSize.Height, view.AutoresizingMask, 3);
                view.Frame = new CGRect(x, y, w, h);
            }
            Resized();
        }

        // Lets subclasses that lay out their subviews (split views) follow a new size.
        internal virtual void Resized()
        {
        }

        #region Dragging destination

        public void RegisterForDraggedTypes(string[] newTypes) => DraggedTypes = DraggedTypes.Union(newTypes).ToArray();
        public virtual NSDragOperation DraggingEntered(NSDraggingInfo sender) => NSDragOperation.None;
        public virtual bool PrepareForDragOperation(NSDraggingInfo sender) => true;
        public virtual bool PerformDragOperation(NSDraggingInfo sender) => false;
        /// <summary>
        /// The event and the source are ignored here, unlike AppKit, where the source becomes the
        /// session's dragging source and receives its callbacks.
        /// </summary>
        public NSDraggingSession BeginDraggingSession(NSDraggingItem[] items, NSEvent evnt, INSDraggingSource source) => NSDraggingSession.Begin(items, this);

        public virtual void DraggingExited(NSDraggingInfo sender)
        {
        }

        public virtual void ConcludeDragOperation(NSDraggingInfo sender)
        {
        }

        #endregion
    }
}
