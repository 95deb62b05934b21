/*
 * Drives a layer panel: an outline view lists the layer tree through LayerDataSource and
 * LayerDelegate, and buttons and a context menu run the tree's group, duplicate and delete
 * commands. From ViewWillAppear until ViewDidDisappear the controller listens to tree changes and
 * to MacTreeKeeper's update events. beforeUpdateList ends any in-cell edit and opens a
 * BeginUpdates batch; afterUpdateList closes it, reloads, and schedules a selection re-sync 0.1
 * seconds later. Expansion and selection flow one way, from the model to the outline view, through
 * recursive walks that descend only into expanded items. Command enablement reaches the UI through
 * exported properties and KVO change notifications.
 */
using System;
using System.Linq;
using AppKit;
using BCL.Core.Utility;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.DataSource;
using CraftNative.Mac.Services;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.Cell;
using CraftNative.Mac.Views.CustomControl;
using Foundation;
using MvvmCross.Binding.BindingContext;
using BCL.Core.Model;
using SkiaSharp;
using BCL.Core.Interface;
using CraftNative.Core.DisplayObjects;

namespace CraftNative.Mac.Views
{
    [Register("LayerViewController")]
    public class LayerViewController : ViewControllerBase, IOutlineViewContextMenuEvent
    {
        /// <summary>
        /// Token returned by AddObserver, kept so that ViewDidDisappear can remove the same
        /// observer.
        /// </summary>
        NSObject itemExpandedNotification;

        /// <summary>
        /// The pending re-selection timer. afterUpdateList invalidates any earlier one, so at most
        /// one is pending at a time.
        /// </summary>
        NSTimer updateTimer;
        public new LayerView View => (LayerView)base.View;

        public new LayerViewModel ViewModel
        {
            get => (LayerViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

		public override string Title => this.TitleLayer;

        public LayerTreeViewModel LayerTreeViewModel => this.ViewModel.CanvasViewModel.LayerTreeViewModel;

        /// <summary>
        /// A single menu instance that getMenuList empties and refills on each call; its delegate
        /// is attached only once.
        /// </summary>
        private NSMenu _menu = new NSMenu();

        #region Constructors

        // Called when created from unmanaged code
        public LayerViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public LayerViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public LayerViewController()
            : base("LayerView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }

        #endregion

        protected override void InitializeViews()
        {
            this.View.BackgroundColor = ColorUtil.PanelBackgroundColor;
            outlineViewLayer.RegisterForDraggedTypes(LayerDisplayObject_Mac.LayerDisplayObjectTypes);
            outlineViewLayer.DraggingSourceOperationMaskForLocal(false);
            outlineViewLayer.Delegate = new LayerDelegate();
            outlineViewLayer.DataSource = new LayerDataSource();
            outlineViewLayer.ReloadData();
            // This controller implements IOutlineViewContextMenuEvent, so context-menu requests
            // from the outline view are answered here.
            outlineViewLayer.ContextMenuEvent = this;

            buttonGroup.WantsLayer = true;
            buttonDelete.WantsLayer = true;
            buttonDuplicate.WantsLayer = true;
        }

        protected override void SetBindings()
        {
            var bindingSet = this.CreateBindingSet<LayerViewController, LayerViewModel>();

            bindingSet.Apply();
        }

        public override void ViewWillAppear()
        {
            base.ViewWillAppear();

            // Each subscription here is matched by a removal in ViewDidDisappear. If the pairs
            // fell out of balance, handlers would keep running while the view is hidden and would
            // run twice after it reappears.
            this.ViewModel.CanvasViewModel.LayerTreeCollection.TreeChanged += treeChangedHandler;
            MacTreeKeeper.Instance.WillStartUpdate += beforeUpdateList;
            MacTreeKeeper.Instance.DidFinishUpdate += afterUpdateList;
            MacTreeKeeper.Instance.OnPropertyChanged += onItemPropertyChanged;
           
            // Order matters here. Reloading creates the rows; expansion must come before selection
            // because RowForItem returns -1 for items inside a collapsed parent, and
            // updateChildSelection skips those items.
            outlineViewLayer.ReloadData();
            // 展開
            this.updateExpansion();
            // 選択
            this.updateSelection();
            // コマンド更新
            this.treeChangedHandler();

            // Expanding an item reveals child rows that the last selection pass skipped, so
            // selection is re-synced after every expansion.
            itemExpandedNotification = NSNotificationCenter.DefaultCenter.AddObserver(NSOutlineView.ItemDidExpandNotification, (notification) =>
            {
                this.updateSelection();
            });
        }

        public override void ViewDidAppear()
        {
            base.ViewDidAppear();
            View.Window?.MakeFirstResponder(outlineViewLayer);
        }

        public override void ViewDidDisappear()
        {
            NSNotificationCenter.DefaultCenter.RemoveObserver(itemExpandedNotification);
            MacTreeKeeper.Instance.OnPropertyChanged -= onItemPropertyChanged;
            MacTreeKeeper.Instance.WillStartUpdate -= beforeUpdateList;
            MacTreeKeeper.Instance.DidFinishUpdate -= afterUpdateList;
            this.ViewModel.CanvasViewModel.LayerTreeCollection.TreeChanged -= treeChangedHandler;

            base.ViewDidDisappear();
        }

        private void beforeUpdateList()
        {
            // An edit is ended only when exactly one row is selected. It is closed before the
            // batch begins so that an open text field is not left on a row that the update
            // changes.
            if (outlineViewLayer.SelectedRowCount == 1)
            {
                var rowView = outlineViewLayer.GetRowView(outlineViewLayer.SelectedRow, false);
                var cellView = rowView?.ViewAtColumn(0);

                if (cellView != null && cellView is LayerTableCellView)
                {
                    ((LayerTableCellView)cellView).ForceEndEditing();
                }
            }

            // Left open until afterUpdateList runs, so the keeper's update events must arrive in
            // start/finish pairs.
            outlineViewLayer.BeginUpdates();
        }

        private void afterUpdateList()
        {
            outlineViewLayer.EndUpdates();
            outlineViewLayer.ReloadData();

            if (updateTimer != null)
            {
                updateTimer.Invalidate();
                updateTimer = null;
            }

            // Debounces selection after a burst of updates. For example, with three updates
            // finishing within 0.1 s, the first two timers are invalidated and updateSelection
            // runs once, 0.1 s after the last update.
            updateTimer = NSTimer.CreateScheduledTimer(0.1, onSelectedItemAdded);
        }

        /// <summary>
        /// 変更時処理
        /// </summary>
        private void treeChangedHandler()
        {
            // The empty Will/Did pairs tell KVO observers of these exported keys to read the
            // getters again, and the getters ask each command's CanExecute.
            this.WillChangeValue("IsGroupCommandEnabled");
            this.DidChangeValue("IsGroupCommandEnabled");
            this.WillChangeValue("IsDuplicateCommandEnabled");
            this.DidChangeValue("IsDuplicateCommandEnabled");
            this.WillChangeValue("IsDeleteCommandEnabled");
            this.DidChangeValue("IsDeleteCommandEnabled");

            this.updateExpansion();
        }

        /// <summary>
        /// 展開設定を更新
        /// </summary>
        private void updateExpansion()
        {
            // Passing a null item asks the data source about the root, so this loop covers only
            // top-level items; updateChildExpansion handles deeper levels.
            for (int i = 0; i < outlineViewLayer.DataSource.GetChildrenCount(outlineViewLayer, null); i++)
            {
                LayerDisplayObject_Mac obj = (LayerDisplayObject_Mac)outlineViewLayer.DataSource.GetChild(outlineViewLayer, i, null);

                this.updateChildExpansion(obj);
            }
        }

        private void updateChildExpansion(LayerDisplayObject_Mac obj)
        {
            // The parent's state is applied first, so the IsItemExpanded check below sees the new
            // state. Children of a collapsed item are not visited.
            changeExpanded(obj, obj.OriginalObject.IsExpanded);

            if (obj.HasChildren && outlineViewLayer.IsItemExpanded(obj))
            {
                for (uint i = 0; i < obj.Children.Count; i++)
                {
                    updateChildExpansion(obj.Children.GetItem<LayerDisplayObject_Mac>(i));
                }
            }
        }

        private void changeExpanded(LayerDisplayObject_Mac obj, bool isExpanded)
        {
            // Items that cannot expand, and items already in the wanted state, are skipped, so no
            // expand or collapse call is made that would change nothing.
            if (!outlineViewLayer.IsExpandable(obj) || isExpanded == outlineViewLayer.IsItemExpanded(obj))
            {
                return;
            }

            if (isExpanded)
            {
                outlineViewLayer.ExpandItem(obj);
            }
            else
            {
                outlineViewLayer.CollapseItem(obj);
            }
        }

        /// <summary>
        /// 選択設定を更新
        /// </summary>
        private void updateSelection()
        {
            // Groups the select and deselect calls of the whole walk into one update batch.
            outlineViewLayer.BeginUpdates();

            for (int i = 0; i < outlineViewLayer.DataSource.GetChildrenCount(outlineViewLayer, null); i++)
            {
                LayerDisplayObject_Mac obj = (LayerDisplayObject_Mac)outlineViewLayer.DataSource.GetChild(outlineViewLayer, i, null);
                
                this.updateChildSelection(obj);
            }

            outlineViewLayer.EndUpdates();
        }

        private void updateChildSelection(LayerDisplayObject_Mac obj)
        {
            var row = outlineViewLayer.RowForItem(obj);

            // A row of -1 means the item is not visible, and then its whole subtree is skipped.
            if (row > -1)
            {
                changeSelection(row, obj.IsSelected);

                if (obj.HasChildren && outlineViewLayer.IsItemExpanded(obj))
                {
                    for (uint i = 0; i < obj.Children.Count; i++)
                    {
                        updateChildSelection(obj.Children.GetItem<LayerDisplayObject_Mac>(i));
                    }
                }
            }
        }

        private void changeSelection(nint index, bool isSelected)
        {
            // A -1 index comes from onItemPropertyChanged when the item has no visible row; the
            // handler then falls back to re-syncing the whole tree.
            if (index == -1)
            {
                updateSelection();
                return;
            }

            if (isSelected)
            {
                // Passing true extends the selection rather than replacing it, so several items
                // selected in the model all end up selected in the outline view.
                outlineViewLayer.SelectRow(index, true);
            }
            else
            {
                outlineViewLayer.DeselectRow(index);
            }
        }

        /// <summary>
        /// Reacts to a single item's property change from MacTreeKeeper by applying only that
        /// item's IsSelected to its row.
        /// </summary>
        private void onItemPropertyChanged(LayerDisplayObject_Mac obj)
        {
            changeSelection(outlineViewLayer.RowForItem(obj), obj.IsSelected);
        }

        private void onSelectedItemAdded(NSTimer timer)
        {
            updateSelection();
        }

        #region Exported Methods

        [Export("GroupCommand")]
        public void GroupCommand()
        {
            this.LayerTreeViewModel.GroupCommand.Execute();
        }

        [Export("AttachCommand")]
        public void AttachCommand()
        {
        }

        [Export("DuplicateCommand")]
        public void DuplicateCommand()
        {
            this.LayerTreeViewModel.DuplicateCommand.Execute();
        }

        [Export("DeleteCommand")]
        public void DeleteCommand()
        {
            this.LayerTreeViewModel.DeleteCommand.Execute();
        }

        /// <summary>
        /// Exported so that Cocoa bindings can read it by key. treeChangedHandler sends the change
        /// notifications that make observers re-read it.
        /// </summary>
        [Export("IsGroupCommandEnabled")]
        public bool IsGroupCommandEnabled
        {
            get { return this.LayerTreeViewModel.GroupCommand.CanExecute(); }
        }

        [Export("IsDuplicateCommandEnabled")]
        public bool IsDuplicateCommandEnabled
        {
            get { return this.LayerTreeViewModel.DuplicateCommand.CanExecute(); }
        }

        [Export("IsDeleteCommandEnabled")]
        public bool IsDeleteCommandEnabled
        {
            get { return this.LayerTreeViewModel.DeleteCommand.CanExecute(); }
        }

        [Export("ToolTipGroup")]
        public string ToolTipGroup => CraftNative.Resources.Strings.Resources.TOOLTIP_GROUP;

        [Export("ToolTipAttach")]
        public string ToolTipAttach => CraftNative.Resources.Strings.Resources.TOOLTIP_ATTACH;

        [Export("ToolTipDuplicate")]
        public string ToolTipDuplicate => CraftNative.Resources.Strings.Resources.TOOLTIP_DUPLICATE;

        [Export("ToolTipDelete")]
        public string ToolTipDelete => CraftNative.Resources.Strings.Resources.TOOLTIP_DELETE;

        [Export("TitleLayer")]
        public string TitleLayer => CraftNative.Resources.Strings.Resources.TITLE_LAYER;

        /// <summary>
        /// Rebuilds the menu from the view model's current context-menu items on each call. The
        /// delegate created on the first call marks the selected cell as showing the context menu
        /// while the menu is open and clears the mark when it closes.
        /// </summary>
        public NSMenu getMenuList()
        {
            _menu.RemoveAllItems();
            CommonUtil.MakeMenuListFromList(this.LayerTreeViewModel.GetContextMenuItemCollection(), _menu);

            if (_menu.Delegate == null)
            {
                _menu.Delegate = new LayerMenuDelegate(() =>
                {
                    setContextMenuAppearing(true);
                },
                () => 
                {
                    setContextMenuAppearing(false);
                });
            }

            return _menu;
        }

        private void setContextMenuAppearing(bool isAppeared)
        {
            // With no row or several rows selected, no cell is marked.
            if (outlineViewLayer.SelectedRowCount == 1)
            {
                var rowView = outlineViewLayer.GetRowView(outlineViewLayer.SelectedRow, false);
                var cellView = rowView?.ViewAtColumn(0);

                if (cellView != null && cellView is LayerTableCellView)
                {
                    ((LayerTableCellView)cellView).IsContextMenuAppearing = isAppeared;
                }
            }
        }

        public void selectRow(nint index)
        {
            // ItemAtRow returns null for a row index with no item, for example one out of range,
            // and such a call is ignored.
            LayerDisplayObject_Mac obj = (LayerDisplayObject_Mac)outlineViewLayer.ItemAtRow(index);

            if (obj == null)
            {
                return;
            }

            // Replaces the model's selection with just this item's underlying object rather than
            // adding it to the selection.
            this.ViewModel.CanvasViewModel.LayerTreeCollection.ClearAndSelectItems(obj.OriginalObject);
        }

        #endregion

        #region Outlets

        [Outlet]
        AppKit.NSButton buttonDelete { get; set; }

        [Outlet]
        AppKit.NSButton buttonDuplicate { get; set; }

        [Outlet]
        AppKit.NSButton buttonGroup { get; set; }

        [Outlet]
        CraftNative.Mac.Views.CustomControl.WithContextMenuOutlineView outlineViewLayer { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (outlineViewLayer != null)
            {
                outlineViewLayer.Dispose();
                outlineViewLayer = null;
            }

            if (buttonGroup != null)
            {
                buttonGroup.Dispose();
                buttonGroup = null;
            }

            if (buttonDuplicate != null)
            {
                buttonDuplicate.Dispose();
                buttonDuplicate = null;
            }

            if (buttonDelete != null)
            {
                buttonDelete.Dispose();
                buttonDelete = null;
            }
        }

        #endregion
    }

    /// <summary>
    /// Forwards the menu's open and close events to the two callbacks given at construction; a null
    /// callback is skipped.
    /// </summary>
    public class LayerMenuDelegate : NSMenuDelegate
    {
        private Action onOpen;
        private Action onClose;

        public LayerMenuDelegate(Action open, Action close)
        {
            this.onOpen = open;
            this.onClose = close;
        }

        public override void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }

        public override void MenuDidClose(NSMenu menu)
        {
            onClose?.Invoke();
        }

        public override void MenuWillOpen(NSMenu menu)
        {
            onOpen?.Invoke();
        }
    }
}
