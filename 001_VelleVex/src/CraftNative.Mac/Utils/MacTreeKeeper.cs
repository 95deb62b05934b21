using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using AppKit;
using CraftNative.Core.DisplayObjects;
using Foundation;

namespace CraftNative.Mac.Utils
{
    // The layer panel's rows as the outline view takes them: the canvas's layer tree, kept up to date as it changes.
    public class MacTreeKeeper
    {
        static MacTreeKeeper instance;
        readonly Dictionary<LayerDisplayObject, LayerDisplayObject_Mac> rows = new Dictionary<LayerDisplayObject, LayerDisplayObject_Mac>();
        LayerTreeCollection tree;

        public static MacTreeKeeper Instance => instance ??= new MacTreeKeeper();

        public event Action WillStartUpdate;

        public event Action DidFinishUpdate;

        public event Action<LayerDisplayObject_Mac> OnPropertyChanged;

        // The root: its children are the tree's top rows.
        public LayerDisplayObject_Mac LayerTree { get; } = new LayerDisplayObject_Mac(null);

        // Follows the tree of a canvas from now on.
        public void Keep(LayerTreeCollection layerTree)
        {
            if (tree == layerTree)
            {
                return;
            }
            if (tree != null)
            {
                tree.TreeChanged -= Update;
            }
            tree = layerTree;
            tree.TreeChanged += Update;
            Update();
        }

        void Update()
        {
            WillStartUpdate?.Invoke();
            var kept = new HashSet<LayerDisplayObject>();
            LayerTree.Children = Wrap(tree.Items, kept);
            foreach (var gone in rows.Keys.Where(row => !kept.Contains(row)).ToList())
            {
                rows[gone].Dispose();
                rows.Remove(gone);
            }
            DidFinishUpdate?.Invoke();
        }

        LayerChildren Wrap(IEnumerable<LayerDisplayObject> items, HashSet<LayerDisplayObject> kept)
        {
            return new LayerChildren(items.Select(item =>
            {
                kept.Add(item);
                if (!rows.TryGetValue(item, out var row))
                {
                    rows[item] = row = new LayerDisplayObject_Mac(item);
                    row.OnPropertyChanged += changed => OnPropertyChanged?.Invoke(changed);
                }
                row.Children = Wrap(item.Children, kept);
                return (NSObject)row;
            }).ToList());
        }
    }

    // A row's children, counted as the outline view's data source counts.
    public class LayerChildren : NSArray
    {
        public LayerChildren(IEnumerable<NSObject> rows) : base(rows)
        {
        }

        public new nint Count => (nint)base.Count;
    }

    // A row of the layer panel for the outline view: the core's row, its pictures, and the drag of it.
    public class LayerDisplayObject_Mac : NSObject, INSPasteboardWriting
    {
        public static readonly string[] LayerDisplayObjectTypes = { "com.craftnative.layer" };

        static bool selecting;

        public LayerDisplayObject_Mac(LayerDisplayObject original)
        {
            OriginalObject = original;
            if (original != null)
            {
                original.PropertyChanged += Changed;
            }
        }

        public LayerDisplayObject OriginalObject { get; }

        public event Action<LayerDisplayObject_Mac> OnPropertyChanged;

        public LayerChildren Children { get; internal set; } = new LayerChildren(new NSObject[0]);

        public bool HasChildren => Children.Count > 0;

        // The outline view's own selection, as the user just chose it: the canvas's echo of it to the other rows is not sent back meanwhile.
        public bool IsSelected
        {
            get => OriginalObject.IsSelected;
            set
            {
                selecting = true;
                OriginalObject.IsSelected = value;
                selecting = false;
            }
        }

        public NSImage ThumbnailImage => new NSImage(NSData.FromStream(new System.IO.MemoryStream(OriginalObject.Thumbnail)));

        // The icon of the line attribute the row's lines share; none when they differ.
        public NSImage CutDrawImage => OriginalObject.CutDraw.HasValue ? NSImage.ImageNamed(LineAttributeDisplayObjects.GetImagePath(OriginalObject.CutDraw.Value)) : null;

        public NSImage VisibilityImage => NSImage.ImageNamed(OriginalObject.ScanCanvasObject.Visible ? "ic_visible" : "ic_invisible");

        public NSImage LockImage => NSImage.ImageNamed(OriginalObject.ScanCanvasObject.Locked ? "ic_lock" : "ic_unlock");

        void Changed(object sender, PropertyChangedEventArgs e)
        {
            if (!selecting)
            {
                OnPropertyChanged?.Invoke(this);
            }
        }

        public string[] GetWritableTypesForPasteboard(NSPasteboard pasteboard) => LayerDisplayObjectTypes;

        public NSObject GetPasteboardPropertyListForType(string type) => new NSString(OriginalObject.Name);

        protected override void Dispose(bool disposing)
        {
            if (OriginalObject != null)
            {
                OriginalObject.PropertyChanged -= Changed;
            }
            base.Dispose(disposing);
        }
    }
}
