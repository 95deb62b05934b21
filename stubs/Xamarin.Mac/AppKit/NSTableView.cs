// Stand-in for AppKit's view-based NSTableView and NSOutlineView (macOS host): rows built from the data source and delegate on ReloadData, cell views made from the xib's prototypes, selection told to the delegate.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using Xamarin.Mac.Host;

namespace AppKit
{
    public class NSTableView : NSControl
    {
        static readonly NSString selectionDidChange = new NSString("NSTableViewSelectionDidChangeNotification");
        readonly List<NSTableColumn> columns = new List<NSTableColumn>();
        readonly List<NSTableRowView> rowViews = new List<NSTableRowView>();
        readonly List<NSView> reusable = new List<NSView>();
        SortedSet<nint> selected = new SortedSet<nint>();

        public NSTableView()
        {
        }

        public NSTableView(IntPtr handle) : base(handle)
        {
        }

        public NSTableView(NSCoder coder) : base(coder)
        {
        }

        public static NSString SelectionDidChangeNotification => selectionDidChange;
        public override bool IsFlipped => true;
        public NSTableViewDataSource DataSource { get; set; }
        public NSTableViewDelegate Delegate { get; set; }
        public nfloat RowHeight { get; set; } = 17;
        public bool AllowsMultipleSelection { get; set; }
        public NSTableColumn[] TableColumns => columns.ToArray();
        public nint RowCount => rowViews.Count;
        public nint SelectedRow => selected.Count == 0 ? -1 : selected.Min;
        public nint SelectedRowCount => selected.Count;
        public NSIndexSet SelectedRows => new NSIndexSet(selected);
        public void AddColumn(NSTableColumn tableColumn) => columns.Add(tableColumn);
        public bool IsRowSelected(nint row) => selected.Contains(row);
        /// <summary>
        /// makeIfNecessary is ignored: ReloadData builds a view for every row, so any row in range
        /// gives one, whereas AppKit with false gives null for a row whose view is not loaded.
        /// </summary>
        public NSTableRowView GetRowView(nint row, bool makeIfNecessary) => row >= 0 && row < rowViews.Count ? rowViews[(int)row] : null;
        public nint GetRow(CGPoint point) => rowViews.FindIndex(r => point.Y >= r.Frame.Y && point.Y < r.Frame.GetMaxY());
        public NSDragOperation DraggingSourceOperationMaskForLocal(bool flag) => flag ? NSDragOperation.Every : NSDragOperation.Copy;
        public void SelectRow(nint row, bool byExtendingSelection) => SetSelection(byExtendingSelection ? selected.Append(row) : new[] { row });
        public void DeselectRow(nint row) => SetSelection(selected.Where(r => r != row));
        public void DeselectAll(NSObject sender) => SetSelection(new nint[0]);

        // Row animations are not played here, so there is nothing to group.
        public void BeginUpdates()
        {
        }

        public void EndUpdates()
        {
        }

        // The array controller a xib "content" binding shows.
        internal NSArrayController Content { get; set; }
        internal virtual nint CountRows() => DataSource?.GetRowCount(this) ?? Content?.ArrangedObjects().Length ?? 0;
        internal virtual NSView ViewFor(NSTableColumn column, nint row) => Delegate?.GetViewForItem(this, column, row) ?? (Content != null ? ContentCell(column, row) : null);
        internal virtual NSTableRowView RowViewFor(nint row) => null;
        internal virtual nfloat HeightOf(nint row) => Delegate?.GetRowHeight(this, row) ?? RowHeight;
        internal virtual void SelectionDidChange(NSNotification notification) => Delegate?.SelectionDidChange(notification);
        internal virtual bool SelectionShouldChange() => Delegate?.SelectionShouldChange(this) ?? true;
        internal virtual bool ShouldSelect(nint row) => Delegate?.ShouldSelectRow(this, row) ?? true;

        // An arranged object's cell: the column's prototype with the object as its value, its text field showing the object unless bound.
        NSView ContentCell(NSTableColumn column, nint row)
        {
            var value = Content.ArrangedObjects()[row];
            var cell = MakeView(column?.Identifier ?? "", this) as NSTableCellView ?? new NSTableCellView();
            if (cell.TextField == null)
            {
                cell.TextField = new NSTextField { Editable = false };
                cell.AddSubview(cell.TextField);
            }
            cell.ObjectValue = value;
            if (cell.TextField.XibBindings?.Any(b => b.Name == "value") != true)
            {
                cell.TextField.StringValue = value?.ToString() ?? "";
            }
            return cell;
        }

        /// <summary>
        /// Row views are built and cells asked for every row on each reload, unlike AppKit, which
        /// makes them only for rows in view, so the data source and delegate hear about every row
        /// each time; the old rows' cell views go into the pool that MakeView draws from.
        /// </summary>
        public virtual void ReloadData()
        {
            reusable.AddRange(rowViews.SelectMany(r => r.Subviews));
            rowViews.ForEach(r => r.RemoveFromSuperview());
            rowViews.Clear();
            var count = CountRows();
            nfloat y = 0;
            for (nint row = 0; row < count; row++)
            {
                var height = HeightOf(row);
                var rowView = RowViewFor(row) ?? new NSTableRowView();
                rowView.Frame = new CGRect(0, y, Bounds.Width, height);
                nfloat x = 0;
                foreach (var column in columns.DefaultIfEmpty())
                {
                    var width = columns.Count <= 1 ? Bounds.Width : column.Width;
                    var cell = ViewFor(column, row);
                    if (cell != null)
                    {
                        cell.Frame = new CGRect(x, 0, width, height);
                        rowView.AddSubview(cell);
                    }
                    x += width;
                }
                rowView.Selected = selected.Contains(row);
                AddSubview(rowView);
                rowViews.Add(rowView);
                y += height;
            }
            selected.RemoveWhere(r => r >= count);
            if (Superview is NSClipView)
            {
                SetFrameSize(new CGSize(Bounds.Width, y));
            }
        }

        // A cell view let go by the last reload is used again, as AppKit does; else the prototype makes one.
        public NSView MakeView(string identifier, NSObject owner)
        {
            var used = reusable.FirstOrDefault(v => v.Identifier == identifier);
            if (used != null)
            {
                reusable.Remove(used);
                used.RemoveFromSuperview();
                return used;
            }
            var prototype = columns.Select(c => c.Prototypes.TryGetValue(identifier ?? "", out var p) ? p : null).FirstOrDefault(p => p != null);
            var view = prototype?.Instantiate(owner) as NSView;
            if (view != null && string.IsNullOrEmpty(view.Identifier))
            {
                view.Identifier = identifier;
            }
            return view;
        }

        // Programmatic selection: the delegate only hears that it changed.
        void SetSelection(IEnumerable<nint> rows)
        {
            var next = new SortedSet<nint>(rows.Where(r => r >= 0 && r < RowCount));
            if (next.SetEquals(selected))
            {
                return;
            }
            selected = next;
            for (var i = 0; i < rowViews.Count; i++)
            {
                rowViews[i].Selected = selected.Contains(i);
            }
            var notification = new NSNotification(selectionDidChange, this);
            SelectionDidChange(notification);
            NSNotificationCenter.DefaultCenter.PostNotification(notification);
        }

        // The user clicked a row (with command: toggled; with shift: a range from the first selected row).
        internal string UserSelect(nint row, bool toggle, bool range)
        {
            if (row < 0 || row >= RowCount)
            {
                return $"no row {row} (rows: {RowCount})";
            }
            if (!SelectionShouldChange() || !ShouldSelect(row))
            {
                return "selection refused";
            }
            var anchor = Math.Max(SelectedRow, 0);
            var rows = !AllowsMultipleSelection || !toggle && !range ? new[] { row }
                : toggle ? (selected.Contains(row) ? selected.Where(r => r != row) : selected.Append(row))
                : Enumerable.Range((int)Math.Min(row, anchor), (int)Math.Abs(row - anchor) + 1).Select(r => (nint)r);
            SetSelection(rows.ToList());
            PerformAction();
            return "ok";
        }
    }

    public class NSOutlineView : NSTableView
    {
        static readonly NSString itemDidExpand = new NSString("NSOutlineViewItemDidExpandNotification");
        readonly List<NSObject> expanded = new List<NSObject>();
        List<(NSObject Item, NSObject Parent, int Index)> rows = new List<(NSObject, NSObject, int)>();

        public NSOutlineView()
        {
        }

        public NSOutlineView(IntPtr handle) : base(handle)
        {
        }

        public NSOutlineView(NSCoder coder) : base(coder)
        {
        }

        public static NSString ItemDidExpandNotification => itemDidExpand;
        public new NSOutlineViewDataSource DataSource { get; set; }
        public new NSOutlineViewDelegate Delegate { get; set; }
        public NSObject ItemAtRow(nint row) => row >= 0 && row < rows.Count ? rows[(int)row].Item : null;
        public nint RowForItem(NSObject item) => rows.FindIndex(r => r.Item == item);
        public bool IsItemExpanded(NSObject item) => expanded.Contains(item);
        public bool IsExpandable(NSObject item) => DataSource?.ItemExpandable(this, item) ?? false;
        internal override NSView ViewFor(NSTableColumn column, nint row) => Delegate?.GetView(this, column, rows[(int)row].Item);
        internal override NSTableRowView RowViewFor(nint row) => Delegate?.RowViewForItem(this, rows[(int)row].Item);
        internal override nfloat HeightOf(nint row) => Delegate?.GetRowHeight(this, rows[(int)row].Item) ?? RowHeight;
        internal override void SelectionDidChange(NSNotification notification) => Delegate?.SelectionDidChange(notification);
        internal override bool SelectionShouldChange() => Delegate?.SelectionShouldChange(this) ?? true;
        internal override bool ShouldSelect(nint row) => Delegate?.ShouldSelectItem(this, ItemAtRow(row)) ?? true;

        // The visible items, depth first through the expanded ones.
        internal override nint CountRows()
        {
            rows = new List<(NSObject, NSObject, int)>();
            void Add(NSObject parent)
            {
                for (var i = 0; i < (DataSource?.GetChildrenCount(this, parent) ?? 0); i++)
                {
                    var child = DataSource.GetChild(this, i, parent);
                    rows.Add((child, parent, i));
                    if (expanded.Contains(child) && IsExpandable(child))
                    {
                        Add(child);
                    }
                }
            }
            Add(null);
            return rows.Count;
        }

        public void ExpandItem(NSObject item)
        {
            if (IsExpandable(item) && !expanded.Contains(item))
            {
                expanded.Add(item);
                ReloadData();
                // The notification carries no user info here, unlike AppKit, which puts the
                // expanded item under the key NSObject; collapsing posts no notification at all,
                // while AppKit posts NSOutlineViewItemDidCollapseNotification.
                NSNotificationCenter.DefaultCenter.PostNotification(new NSNotification(itemDidExpand, this));
            }
        }

        public void CollapseItem(NSObject item)
        {
            if (expanded.Remove(item))
            {
                ReloadData();
            }
        }

        // Where a drop lands: on the middle of a row's item, or between children above or below it.
        internal (NSObject Item, nint Index) DropTarget(CGPoint point)
        {
            var row = GetRow(point);
            if (row < 0)
            {
                return (null, DataSource?.GetChildrenCount(this, null) ?? 0);
            }
            var frame = GetRowView(row, false).Frame;
            var part = (point.Y - frame.Y) / frame.Height;
            var (item, parent, index) = rows[(int)row];
            return part < 0.25 ? (parent, index) : part > 0.75 ? (parent, index + 1) : (item, -1);
        }
    }

    public class NSTableViewDataSource : NSObject
    {
        public virtual nint GetRowCount(NSTableView tableView) => 0;
    }

    public class NSTableViewDelegate : NSObject
    {
        public virtual NSView GetViewForItem(NSTableView tableView, NSTableColumn tableColumn, nint row) => null;
        public virtual nfloat GetRowHeight(NSTableView tableView, nint row) => tableView.RowHeight;
        public virtual bool SelectionShouldChange(NSTableView tableView) => true;
        public virtual bool ShouldSelectRow(NSTableView tableView, nint row) => true;

        public virtual void SelectionDidChange(NSNotification notification)
        {
        }
    }

    public class NSOutlineViewDataSource : NSObject
    {
        public virtual nint GetChildrenCount(NSOutlineView outlineView, NSObject item) => 0;
        public virtual NSObject GetChild(NSOutlineView outlineView, nint childIndex, NSObject item) => null;
        public virtual bool ItemExpandable(NSOutlineView outlineView, NSObject item) => false;
        public virtual INSPasteboardWriting PasteboardWriterForItem(NSOutlineView outlineView, NSObject item) => null;
        public virtual NSDragOperation ValidateDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) => NSDragOperation.None;
        public virtual bool AcceptDrop(NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index) => false;

        public virtual void DraggingSessionWillBegin(NSOutlineView outlineView, NSDraggingSession session, CGPoint screenPoint, NSArray draggedItems)
        {
        }
    }

    public class NSOutlineViewDelegate : NSObject
    {
        public virtual NSView GetView(NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item) => null;
        public virtual NSTableRowView RowViewForItem(NSOutlineView outlineView, NSObject item) => null;
        public virtual nfloat GetRowHeight(NSOutlineView outlineView, NSObject item) => outlineView.RowHeight;
        public virtual bool SelectionShouldChange(NSOutlineView outlineView) => true;
        public virtual bool ShouldSelectItem(NSOutlineView outlineView, NSObject item) => true;

        public virtual void SelectionDidChange(NSNotification notification)
        {
        }
    }

    public class NSTableColumn : NSObject
    {
        public string Identifier { get; set; }
        public nfloat Width { get; set; } = 100;

        // The xib's prototype cell views by identifier.
        internal Dictionary<string, NibPrototype> Prototypes { get; } = new Dictionary<string, NibPrototype>();
    }

    public class NSTableRowView : NSView
    {
        public override bool IsFlipped => true;
        public virtual bool Selected { get; set; }
        public NSTableViewSelectionHighlightStyle SelectionHighlightStyle { get; set; }
        public virtual NSBackgroundStyle InteriorBackgroundStyle => Selected ? NSBackgroundStyle.Dark : NSBackgroundStyle.Light;
        /// <summary>
        /// Indexes the row's subviews, so a column whose cell came back null shifts the later
        /// columns down one, whereas AppKit gives the view of the column with that index.
        /// </summary>
        public NSView ViewAtColumn(nint column) => column >= 0 && column < Subviews.Length ? Subviews[column] : null;

        public virtual void DrawSelection(CGRect dirtyRect)
        {
            NSColor.SelectedContentBackground.SetFill();
            NSGraphics.RectFill(dirtyRect);
        }

        public override void DrawRect(CGRect dirtyRect)
        {
            if (Selected && SelectionHighlightStyle != NSTableViewSelectionHighlightStyle.None)
            {
                DrawSelection(dirtyRect);
            }
        }
    }

    public class NSTableCellView : NSView
    {
        NSObject objectValue;

        public NSTableCellView()
        {
        }

        public NSTableCellView(IntPtr handle) : base(handle)
        {
        }

        public NSTableCellView(NSCoder coder) : base(coder)
        {
        }

        public NSTextField TextField { get; set; }

        public NSObject ObjectValue
        {
            get => objectValue;
            set
            {
                WillChangeValue("objectValue");
                objectValue = value;
                DidChangeValue("objectValue");
            }
        }
    }

    public class NSArrayController : NSObject
    {
        readonly List<NSObject> content = new List<NSObject>();
        /// <summary>
        /// Arranged objects are the content in the order added, with no sorting or filtering,
        /// unlike AppKit, which applies the controller's sort descriptors and filter predicate.
        /// </summary>
        public NSObject[] ArrangedObjects() => content.ToArray();

        public void AddObject(NSObject obj)
        {
            WillChangeValue("arrangedObjects");
            content.Add(obj);
            DidChangeValue("arrangedObjects");
        }
    }
}
