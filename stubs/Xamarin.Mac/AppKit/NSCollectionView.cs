// Stand-in for AppKit's NSCollectionView (macOS host): items and supplementary views made through the data source on ReloadData, placed by a flow layout, selection told to the delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using Xamarin.Mac.Host;

namespace AppKit
{
    public static class NSCollectionElementKind
    {
        public static NSString SectionHeader { get; } = new NSString("UICollectionElementKindSectionHeader");
        public static NSString SectionFooter { get; } = new NSString("UICollectionElementKindSectionFooter");
    }

    public struct NSEdgeInsets
    {
        public NSEdgeInsets(nfloat top, nfloat left, nfloat bottom, nfloat right)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
        }

        public nfloat Top { get; set; }
        public nfloat Left { get; set; }
        public nfloat Bottom { get; set; }
        public nfloat Right { get; set; }
    }

    public class NSCollectionView : NSView
    {
        readonly Dictionary<string, Type> itemClasses = new Dictionary<string, Type>();
        readonly Dictionary<NSIndexPath, NSCollectionViewItem> items = new Dictionary<NSIndexPath, NSCollectionViewItem>();
        readonly List<NSView> placed = new List<NSView>();
        NSCollectionViewLayout layout;
        NSCollectionViewDataSource dataSource;
        List<NSIndexPath> selection = new List<NSIndexPath>();

        public NSCollectionView()
        {
        }

        public NSCollectionView(IntPtr handle) : base(handle)
        {
        }

        public NSCollectionView(NSCoder coder) : base(coder)
        {
        }

        public override bool IsFlipped => true;
        // Its items load from a new data source, as AppKit loads them to display them.
        public NSCollectionViewDataSource DataSource
        {
            get => dataSource;
            set
            {
                dataSource = value;
                ReloadData();
            }
        }
        public NSCollectionViewDelegate Delegate { get; set; }
        public bool Selectable { get; set; }

        public NSCollectionViewLayout CollectionViewLayout
        {
            get => layout ??= new NSCollectionViewFlowLayout { CollectionView = this };
            set
            {
                layout = value;
                if (value != null)
                {
                    value.CollectionView = this;
                }
            }
        }

        // The items of section 0 count first, then section 1 and so on.
        public NSIndexSet SelectionIndexes
        {
            get => new NSIndexSet(selection.Select(FlatIndex));
            set => Select(value.Select(i => PathAt((nint)i)).Where(p => p != null), false);
        }

        internal nint NumberOfSections => DataSource?.GetNumberOfSections(this) ?? 0;
        internal nint GetNumberOfItems(nint section) => DataSource?.GetNumberofItems(this, section) ?? 0;

        internal IEnumerable<NSIndexPath> AllPaths() =>
            Enumerable.Range(0, (int)NumberOfSections).SelectMany(s => Enumerable.Range(0, (int)GetNumberOfItems(s)).Select(i => NSIndexPath.FromItemSection(i, s)));

        nint FlatIndex(NSIndexPath path) => AllPaths().ToList().IndexOf(path);
        internal NSIndexPath PathAt(nint index) => index < 0 ? null : AllPaths().ElementAtOrDefault((int)index);
        public void RegisterClassForItem(Type itemClass, string identifier) => itemClasses[identifier] = itemClass;

        // A registered class, or else the nib named like the identifier.
        public NSCollectionViewItem MakeItem(string identifier, NSIndexPath indexPath)
        {
            // Each call builds a new item here, while AppKit's MakeItem can return an item that it
            // recycled after it left the visible area.
            if (itemClasses.TryGetValue(identifier, out var type))
            {
                return (NSCollectionViewItem)NibLoader.Instantiate(type);
            }
            return NibLoader.Load(identifier, null).TopLevel.OfType<NSCollectionViewItem>().FirstOrDefault()
                ?? throw new InvalidOperationException($"no item class or nib for {identifier}");
        }

        // The nib named like the identifier.
        public NSView MakeSupplementaryView(NSString elementKind, string identifier, NSIndexPath indexPath) =>
            NibLoader.Load(identifier, null).TopLevel.OfType<NSView>().FirstOrDefault() ?? throw new InvalidOperationException($"no view in {identifier}.xib");

        public NSCollectionViewItem ItemAtIndex(nint index) => ItemAtIndexPath(PathAt(index));
        internal NSCollectionViewItem ItemAtIndexPath(NSIndexPath indexPath) => indexPath != null && items.TryGetValue(indexPath, out var item) ? item : null;

        public CGRect FrameForItemAtIndex(nint index)
        {
            var path = PathAt(index);
            return CollectionViewLayout.GetLayoutAttributesForElements(new CGRect(0, 0, double.MaxValue, double.MaxValue))
                .FirstOrDefault(a => a.RepresentedElementKind == null && a.IndexPath.Equals(path))?.Frame ?? CGRect.Empty;
        }

        public virtual void ReloadData()
        {
            placed.ForEach(v => v.RemoveFromSuperview());
            placed.Clear();
            items.Clear();
            // This stub makes every item of every section at once, however many there are, while
            // AppKit asks the data source only for the items in or near the visible area.
            foreach (var path in AllPaths())
            {
                // AppKit takes no null for an item, even one laid out with an empty size.
                items[path] = DataSource.GetItem(this, path) ?? throw new InvalidOperationException($"the data source gave no item for {path.Item}");
            }
            nfloat bottom = 0;
            foreach (var attributes in CollectionViewLayout.GetLayoutAttributesForElements(new CGRect(0, 0, double.MaxValue, double.MaxValue)))
            {
                var view = attributes.RepresentedElementKind == null
                    ? ItemAtIndexPath(attributes.IndexPath)?.View
                    : DataSource.GetView(this, new NSString(attributes.RepresentedElementKind), attributes.IndexPath);
                if (view != null)
                {
                    view.Frame = attributes.Frame;
                    AddSubview(view);
                    placed.Add(view);
                }
                bottom = Math.Max(bottom, attributes.Frame.GetMaxY());
            }
            selection = selection.Where(items.ContainsKey).ToList();
            foreach (var pair in items)
            {
                pair.Value.Selected = selection.Contains(pair.Key);
            }
            if (Superview is NSClipView)
            {
                SetFrameSize(new CGSize(Bounds.Width, bottom));
            }
        }

        void Select(IEnumerable<NSIndexPath> paths, bool tell)
        {
            var old = selection;
            selection = paths.Distinct().ToList();
            foreach (var pair in items)
            {
                pair.Value.Selected = selection.Contains(pair.Key);
            }
            if (tell)
            {
                var gone = old.Where(p => !selection.Contains(p)).ToArray();
                if (gone.Length > 0)
                {
                    Delegate?.ItemsDeselected(this, new NSSet(gone));
                }
                var added = selection.Where(p => !old.Contains(p)).ToArray();
                if (added.Length > 0)
                {
                    Delegate?.ItemsSelected(this, new NSSet(added));
                }
            }
        }

        // The user clicked an item: the delegate may narrow the choice, then hears what was selected.
        internal string UserSelect(nint index)
        {
            var path = PathAt(index);
            if (path == null)
            {
                return $"no item {index}";
            }
            if (!Selectable)
            {
                return "not selectable";
            }
            if (FrameForItemAtIndex(index) is var frame && (frame.Width == 0 || frame.Height == 0))
            {
                return $"item {index} is not shown (laid out with an empty size)";
            }
            var chosen = Delegate?.ShouldSelectItems(this, new NSSet(path)) ?? new NSSet(path);
            if (chosen.Count == 0)
            {
                return "selection refused";
            }
            Select(chosen.OfType<NSIndexPath>(), true);
            return "ok";
        }
    }

    public class NSCollectionViewItem : NSViewController
    {
        public NSCollectionViewItem()
        {
        }

        public NSCollectionViewItem(IntPtr handle) : base(handle)
        {
        }

        public NSCollectionViewItem(NSCoder coder) : base(coder)
        {
        }

        public NSCollectionViewItem(string nibNameOrNull, NSBundle nibBundleOrNull) : base(nibNameOrNull, nibBundleOrNull)
        {
        }

        public virtual bool Selected { get; set; }
    }

    public class NSCollectionViewLayoutAttributes : NSObject
    {
        public CGRect Frame { get; set; }
        public NSIndexPath IndexPath { get; set; }
        public string RepresentedElementKind { get; set; }
    }

    public class NSCollectionViewLayout : NSObject
    {
        public NSCollectionView CollectionView { get; internal set; }
        public virtual NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect) => new NSCollectionViewLayoutAttributes[0];
    }

    public class NSCollectionViewFlowLayout : NSCollectionViewLayout
    {
        public CGSize ItemSize { get; set; } = new CGSize(50, 50);
        public NSEdgeInsets SectionInset { get; set; }
        public nfloat MinimumInteritemSpacing { get; set; } = 10;
        public nfloat MinimumLineSpacing { get; set; } = 10;
        public CGSize HeaderReferenceSize { get; set; }
        public CGSize FooterReferenceSize { get; set; }

        // Rows of items left to right, wrapping at the view's width; the spare width of a full row is shared between its gaps.
        public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect)
        {
            var view = CollectionView;
            var result = new List<NSCollectionViewLayoutAttributes>();
            if (view?.DataSource == null)
            {
                return result.ToArray();
            }
            double width = view.Bounds.Width > 0 ? view.Bounds.Width : double.MaxValue;
            nfloat y = 0;
            for (nint section = 0; section < view.NumberOfSections; section++)
            {
                y = Supplementary(result, NSCollectionElementKind.SectionHeader, HeaderReferenceSize, section, y, width);
                y += SectionInset.Top;
                var line = new List<NSCollectionViewLayoutAttributes>();
                nfloat x = SectionInset.Left;
                void EndLine(bool full)
                {
                    var height = line.Count == 0 ? 0 : line.Max(a => a.Frame.Height);
                    var spare = full && line.Count > 1 ? (width - SectionInset.Right - x + MinimumInteritemSpacing) / (line.Count - 1) : 0;
                    for (var i = 0; i < line.Count; i++)
                    {
                        var f = line[i].Frame;
                        line[i].Frame = new CGRect(f.X + spare * i, y + (height - f.Height) / 2, f.Width, f.Height);
                    }
                    y += height;
                    line.Clear();
                    x = SectionInset.Left;
                }
                for (nint item = 0; item < view.GetNumberOfItems(section); item++)
                {
                    var path = NSIndexPath.FromItemSection(item, section);
                    // Only the item size is asked of the delegate here, while AppKit's flow layout
                    // also asks a flow-layout delegate for each section's insets, spacings and
                    // header and footer sizes.
                    var size = (view.Delegate as NSCollectionViewDelegateFlowLayout)?.SizeForItem(view, this, path) ?? ItemSize;
                    if (line.Count > 0 && x + size.Width > width - SectionInset.Right)
                    {
                        EndLine(true);
                        y += MinimumLineSpacing;
                    }
                    var attributes = new NSCollectionViewLayoutAttributes { IndexPath = path, Frame = new CGRect(x, 0, size.Width, size.Height) };
                    line.Add(attributes);
                    result.Add(attributes);
                    x += size.Width + MinimumInteritemSpacing;
                }
                EndLine(false);
                y = Supplementary(result, NSCollectionElementKind.SectionFooter, FooterReferenceSize, section, y + SectionInset.Bottom, width);
            }
            return result.Where(a => a.Frame.IntersectsWith(rect) || a.Frame.Width == 0 || a.Frame.Height == 0).ToArray();
        }

        static nfloat Supplementary(List<NSCollectionViewLayoutAttributes> result, NSString kind, CGSize size, nint section, nfloat y, nfloat width)
        {
            if (size.Height > 0)
            {
                result.Add(new NSCollectionViewLayoutAttributes { RepresentedElementKind = kind, IndexPath = NSIndexPath.FromItemSection(0, section), Frame = new CGRect(0, y, width, size.Height) });
            }
            return y + size.Height;
        }
    }

    public class NSCollectionViewDataSource : NSObject
    {
        public virtual nint GetNumberOfSections(NSCollectionView collectionView) => 1;
        public virtual nint GetNumberofItems(NSCollectionView collectionView, nint section) => 0;
        public virtual NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath) => null;
        public virtual NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath) => null;
    }

    public class NSCollectionViewDelegate : NSObject
    {
        public virtual NSSet ShouldSelectItems(NSCollectionView collectionView, NSSet indexPaths) => indexPaths;

        public virtual void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
        {
        }

        public virtual void ItemsDeselected(NSCollectionView collectionView, NSSet indexPaths)
        {
        }

        public virtual INSPasteboardWriting PasteboardWriter(NSCollectionView collectionView, NSIndexPath indexPath) => null;
    }

    public class NSCollectionViewDelegateFlowLayout : NSCollectionViewDelegate
    {
        public virtual CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath) =>
            (collectionViewLayout as NSCollectionViewFlowLayout)?.ItemSize ?? CGSize.Empty;
    }
}
