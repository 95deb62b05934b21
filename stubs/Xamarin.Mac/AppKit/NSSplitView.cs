// Stand-in for AppKit's NSScrollView, NSClipView, NSSplitView and NSStackView (macOS host): a scroll view's document in its clip view, split view panes tiled along the dividers.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;

namespace AppKit
{
    /// <summary>
    /// The scroll view makes a clip view on first use, sized to its bounds, and the document view
    /// is the clip view's first subview. The split view keeps pane lengths in the panes' frames and
    /// lays the panes end to end after each change, with collapsed panes counted as zero.
    /// </summary>
    public class NSClipView : NSView
    {
        public bool DrawsBackground { get; set; } = true;
        public NSColor BackgroundColor { get; set; } = NSColor.White;

        public NSView DocumentView
        {
            get => Subviews.FirstOrDefault();
            set
            {
                DocumentView?.RemoveFromSuperview();
                if (value != null)
                {
                    AddSubview(value);
                }
            }
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            if (DrawsBackground)
            {
                BackgroundColor.SetFill();
                NSGraphics.RectFill(dirtyRect);
            }
        }
    }

    /// <summary>
    /// There are no scrollers and no scrolling here, unlike AppKit's scroll view.
    /// </summary>
    public class NSScrollView : NSView
    {
        public NSClipView ContentView
        {
            get => Subviews.OfType<NSClipView>().FirstOrDefault() ?? (ContentView = new NSClipView());
            set
            {
                var old = Subviews.OfType<NSClipView>().FirstOrDefault();
                if (old != null)
                {
                    ReplaceSubviewWith(old, value);
                }
                else
                {
                    AddSubview(value);
                }
                value.Frame = new CGRect(CGPoint.Empty, Bounds.Size);
                value.AutoresizingMask = NSViewResizingMask.WidthSizable | NSViewResizingMask.HeightSizable;
            }
        }

        public NSView DocumentView
        {
            get => ContentView.DocumentView;
            set => ContentView.DocumentView = value;
        }
    }

    public class NSSplitView : NSView
    {
        readonly HashSet<NSView> collapsed = new HashSet<NSView>();


        // Vertical dividers, so panes side by side.
        public bool IsVertical { get; set; }
        public nfloat DividerThickness { get; set; } = 1;
        public NSSplitViewDelegate Delegate { get; set; }

        public void InsertArrangedSubview(NSView view, nint index)
        {
            Insert(view, (int)index);
            Tile();
        }

        public void RemoveArrangedSubview(NSView view)
        {
            view.RemoveFromSuperview();
            collapsed.Remove(view);
            Tile();
        }

        public bool IsSubviewCollapsed(NSView subview) => collapsed.Contains(subview);
        nfloat Thickness(int divider) => Delegate?.ShouldHideDivider(this, divider) == true ? 0 : DividerThickness;
        nfloat Length(NSView view) => collapsed.Contains(view) ? 0 : IsVertical ? view.Frame.Width : view.Frame.Height;

        // Moves a divider: the panes on either side change size, a pane pushed to nothing collapses when the delegate lets it.
        public void SetPositionOfDivider(nfloat position, nint dividerIndex)
        {
            var panes = Subviews;
            if (dividerIndex < 0 || dividerIndex + 1 >= panes.Length)
            {
                return;
            }
            var before = panes[dividerIndex];
            var after = panes[dividerIndex + 1];
            nfloat start = panes.Take((int)dividerIndex).Select((v, i) => Length(v) + Thickness(i)).Sum(l => (double)l);
            var end = start + Length(before) + Thickness((int)dividerIndex) + Length(after);
            var first = Math.Max(0, Math.Min(position - start, end - start - Thickness((int)dividerIndex)));
            var second = end - start - Thickness((int)dividerIndex) - first;
            SetLength(before, first);
            SetLength(after, second);
            Tile();
        }

        void SetLength(NSView view, nfloat length)
        {
            if (length <= 0 && Delegate?.CanCollapse(this, view) == true)
            {
                collapsed.Add(view);
                view.Hidden = true;
                return;
            }
            if (collapsed.Remove(view))
            {
                view.Hidden = false;
            }
            var f = view.Frame;
            view.Frame = IsVertical ? new CGRect(f.X, f.Y, Math.Max(0, length), f.Height) : new CGRect(f.X, f.Y, f.Width, Math.Max(0, length));
        }

        // Lays the panes end to end across the bounds; the last open pane takes what is left.
        void Tile()
        {
            var panes = Subviews;
            var total = IsVertical ? Bounds.Width : Bounds.Height;
            var last = panes.LastOrDefault(v => !collapsed.Contains(v));
            nfloat at = 0;
            for (var i = 0; i < panes.Length; i++)
            {
                double length = panes[i] == last ? Math.Max(0, total - at) : Length(panes[i]);
                var across = IsVertical ? Bounds.Height : Bounds.Width;
                panes[i].Frame = IsVertical ? new CGRect(at, 0, length, across) : new CGRect(0, at, across, length);
                at += length + (i < panes.Length - 1 ? Thickness(i) : 0);
            }
        }

        internal override void Resized() => Tile();
    }

    public class NSSplitViewDelegate : NSObject
    {
        public virtual bool CanCollapse(NSSplitView splitView, NSView subview) => false;
        public virtual bool ShouldHideDivider(NSSplitView splitView, nint dividerIndex) => false;
    }

    /// <summary>
    /// Arranges nothing, unlike AppKit's stack view, which lays out its views along one axis.
    /// </summary>
    public class NSStackView : NSView
    {
    }
}
