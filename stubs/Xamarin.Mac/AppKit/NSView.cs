// Stand-in for AppKit's NSView (macOS host): frame and bounds, the view tree, coordinate conversion, autoresizing and simple constraints, drag destinations.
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

        public NSView(IntPtr handle)
            : base(handle)
        {
        }

        public NSView(NSCoder coder)
            : base(coder)
        {
        }

        // The window whose content view this is.
        internal NSWindow RootWindow { get; set; }

        internal NSViewController ViewController { get; set; }

        internal string[] DraggedTypes { get; private set; } = new string[0];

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

        public virtual bool IsFlipped => false;

        public bool Hidden { get; set; }

        public string Identifier { get; set; }

        public string ToolTip { get; set; }

        public NSViewResizingMask AutoresizingMask { get; set; }

        public bool TranslatesAutoresizingMaskIntoConstraints { get; set; } = true;

        public bool NeedsDisplay { get; set; }

        public bool WantsLayer
        {
            get => wantsLayer;
            set
            {
                wantsLayer = value;
                Layer ??= value ? new CALayer() : null;
            }
        }

        public CALayer Layer { get; set; }

        public NSView Superview { get; private set; }

        public NSView[] Subviews => subviews.ToArray();

        public NSWindow Window => RootWindow ?? Superview?.Window;

        public override NSResponder NextResponder => (NSResponder)ViewController ?? (NSResponder)Superview ?? RootWindow;

        public NSLayoutConstraint[] Constraints => constraints.ToArray();

        public virtual void DrawRect(CGRect dirtyRect)
        {
        }

        // There is no window backing store here: a snapshot draws the view when it is asked for.
        public void Display() => NeedsDisplay = false;

        public virtual void AddSubview(NSView aView) => Insert(aView, subviews.Count);

        internal void Insert(NSView view, int index)
        {
            var oldWindow = view.Window;
            view.Detach();
            subviews.Insert(Math.Min(index, subviews.Count), view);
            view.Superview = this;
            ApplyConstraints();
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
            var window = Window;
            if (window?.FirstResponder is NSView first && first.IsDescendantOf(this))
            {
                window.MakeFirstResponder(null);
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

        internal bool IsDescendantOf(NSView view) => this == view || Superview != null && Superview.IsDescendantOf(view);

        internal IEnumerable<NSView> Tree() => new[] { this }.Concat(subviews.ToList().SelectMany(v => v.Tree()));

        internal bool IsHiddenOrHasHiddenAncestor => Hidden || Superview != null && Superview.IsHiddenOrHasHiddenAncestor;

        public void SetFrameSize(CGSize newSize) => Frame = new CGRect(frame.Location, newSize);

        public void SetFrameOrigin(CGPoint newOrigin) => Frame = new CGRect(newOrigin, frame.Size);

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
            var sx = bounds.Width == 0 ? 1 : frame.Width / bounds.Width;
            var sy = bounds.Height == 0 ? 1 : frame.Height / bounds.Height;
            return m.PreConcat(SKMatrix.CreateScale((float)sx, (float)sy)).PreConcat(SKMatrix.CreateTranslation(-(float)bounds.X, -(float)bounds.Y));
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

        public virtual bool ScrollRectToVisible(CGRect rect)
        {
            var clip = Superview as NSClipView;
            if (clip == null)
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

        #region Dragging destination

        public void RegisterForDraggedTypes(string[] newTypes) => DraggedTypes = DraggedTypes.Union(newTypes).ToArray();

        public virtual NSDragOperation DraggingEntered(NSDraggingInfo sender) => NSDragOperation.None;

        public virtual void DraggingExited(NSDraggingInfo sender)
        {
        }

        public virtual bool PrepareForDragOperation(NSDraggingInfo sender) => true;

        public virtual bool PerformDragOperation(NSDraggingInfo sender) => false;

        public virtual void ConcludeDragOperation(NSDraggingInfo sender)
        {
        }

        public NSDraggingSession BeginDraggingSession(NSDraggingItem[] items, NSEvent evnt, INSDraggingSource source) => NSDraggingSession.Begin(items, this);

        #endregion

        #region Autoresizing and constraints

        public virtual void AddConstraint(NSLayoutConstraint constraint)
        {
            constraints.Add(constraint);
            ApplyConstraints();
        }

        internal void AddNibConstraint(NSLayoutConstraint constraint) => constraints.Add(constraint);

        void ResizeSubviews(CGSize oldSize)
        {
            var dw = frame.Width - oldSize.Width;
            var dh = frame.Height - oldSize.Height;
            foreach (var view in subviews.Where(v => v.TranslatesAutoresizingMaskIntoConstraints && v.AutoresizingMask != NSViewResizingMask.NotSizable).ToList())
            {
                var mask = view.AutoresizingMask;
                var (x, w) = Spring(view.frame.X, view.frame.Width, dw, mask.HasFlag(NSViewResizingMask.MinXMargin), mask.HasFlag(NSViewResizingMask.WidthSizable), mask.HasFlag(NSViewResizingMask.MaxXMargin));
                var (y, h) = Spring(view.frame.Y, view.frame.Height, dh, mask.HasFlag(NSViewResizingMask.MinYMargin), mask.HasFlag(NSViewResizingMask.HeightSizable), mask.HasFlag(NSViewResizingMask.MaxYMargin));
                view.Frame = new CGRect(x, y, w, h);
            }
            ApplyConstraints();
            Resized();
        }

        // Lets subclasses that lay out their subviews (split views, tables) follow a new size.
        internal virtual void Resized()
        {
        }

        // Springs and struts: the size change is shared evenly by the flexible margins and size.
        static (nfloat, nfloat) Spring(nfloat position, nfloat size, nfloat delta, bool minFlexible, bool sizeFlexible, bool maxFlexible)
        {
            var parts = (minFlexible ? 1 : 0) + (sizeFlexible ? 1 : 0) + (maxFlexible ? 1 : 0);
            var share = parts == 0 ? 0 : delta / parts;
            return (position + (minFlexible ? share : 0), size + (sizeFlexible ? share : 0));
        }

        // Applies the constraints that size a subview or pin its edges to this view's edges.
        internal void ApplyConstraints()
        {
            foreach (var view in constraints.Select(c => c.FirstItem).OfType<NSView>().Where(v => v == this || v.Superview == this).Distinct().ToList())
            {
                var f = view.frame;
                var mine = constraints.Where(c => c.FirstItem == view).ToList();
                foreach (var c in mine.Where(c => c.SecondItem == null))
                {
                    f = c.FirstAttribute == NSLayoutAttribute.Width ? new CGRect(f.X, f.Y, c.Bound(f.Width), f.Height)
                        : c.FirstAttribute == NSLayoutAttribute.Height ? new CGRect(f.X, f.Y, f.Width, c.Bound(f.Height)) : f;
                }
                var pins = mine.Where(c => c.SecondItem == this && view != this && c.FirstAttribute == c.SecondAttribute)
                    .ToDictionary(c => c.FirstAttribute == NSLayoutAttribute.Leading ? NSLayoutAttribute.Left : c.FirstAttribute == NSLayoutAttribute.Trailing ? NSLayoutAttribute.Right : c.FirstAttribute, c => c);
                nfloat Edge(NSLayoutAttribute a)
                {
                    var c = pins[a];
                    double down = IsFlipped ? c.Constant : -c.Constant;
                    return a == NSLayoutAttribute.Left ? bounds.X * c.Multiplier + c.Constant
                        : a == NSLayoutAttribute.Right ? bounds.GetMaxX() * c.Multiplier + c.Constant
                        : (a == NSLayoutAttribute.Top) == IsFlipped ? bounds.Y * c.Multiplier + down : bounds.GetMaxY() * c.Multiplier + down;
                }
                if (pins.ContainsKey(NSLayoutAttribute.Left))
                {
                    f.X = Edge(NSLayoutAttribute.Left);
                }
                if (pins.ContainsKey(NSLayoutAttribute.Right))
                {
                    var right = Edge(NSLayoutAttribute.Right);
                    (f.X, f.Width) = pins.ContainsKey(NSLayoutAttribute.Left) ? ((double)f.X, right - f.X) : (right - f.Width, (double)f.Width);
                }
                var top = pins.ContainsKey(NSLayoutAttribute.Top) ? Edge(NSLayoutAttribute.Top) : (nfloat?)null;
                var bottom = pins.ContainsKey(NSLayoutAttribute.Bottom) ? Edge(NSLayoutAttribute.Bottom) : (nfloat?)null;
                if (top.HasValue && bottom.HasValue)
                {
                    (f.Y, f.Height) = (Math.Min(top.Value, bottom.Value), Math.Abs(top.Value - bottom.Value));
                }
                else if (top.HasValue)
                {
                    f.Y = IsFlipped ? top.Value : top.Value - f.Height;
                }
                else if (bottom.HasValue)
                {
                    f.Y = IsFlipped ? bottom.Value - f.Height : bottom.Value;
                }
                if (f != view.frame)
                {
                    view.Frame = f;
                }
            }
        }

        #endregion
    }
}
