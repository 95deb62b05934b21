/*
 * Configures the layer outline view's rows and keeps each layer's IsSelected flag in step with the
 * view's row selection. Rows are a fixed 40 points high and use reusable cell and row views.
 * ShouldSelectItem limits Shift and Command multi-selection to layers that share one parent, with
 * Shift measured against an anchor layer. SelectionShouldChange sets a flag that
 * SelectionDidChange consumes, so only changes preceded by that query are mirrored into the layer
 * tree. The mirroring walks the whole tree recursively.
 */
using System;
using AppKit;
using CraftNative.Mac.Views.Cell;
using Foundation;
using CraftNative.Mac.Views.CustomControl;
using MvvmCross.Core.ViewModels;

using CoreGraphics;
using CraftNative.Mac.Utils;
using BCL.Core.Interface;

namespace CraftNative.Mac.DataSource
{
	public class LayerDelegate : NSOutlineViewDelegate
	{
		string cellIdentifier = "MainCell";
		string rowIdentifier = "LayerTableRowView";

		/// <summary>
		/// Layer selected when exactly one row was selected; Shift extensions must stay under its
		/// parent. It is reset when nothing is selected and left unchanged when several rows are
		/// selected.
		/// </summary>
		LayerDisplayObject_Mac anchorObj;
		/// <summary>
		/// Set by SelectionShouldChange and cleared by SelectionDidChange. A selection change that
		/// arrives without that query is not mirrored.
		/// </summary>
		bool selectFromList = false;

		public override nfloat GetRowHeight (NSOutlineView outlineView, NSObject item)
		{
			return 40;
		}

		public override NSView GetView (NSOutlineView outlineView, NSTableColumn tableColumn, NSObject item)
		{
			var view = outlineView.MakeView (cellIdentifier, this);
			if (view is LayerTableCellView)
			{
				(view as LayerTableCellView).Content = item as LayerDisplayObject_Mac;
				(view as LayerTableCellView).OnEndEditing = () => outlineView.NeedsDisplay = true;
				return view as LayerTableCellView;
			}
			return view;
		}
		public override NSTableRowView RowViewForItem (NSOutlineView outlineView, NSObject item)
		{
			var rowView = (NSTableRowView)outlineView.MakeView (rowIdentifier, this);
			// No reusable row view exists under the identifier, so one is created and tagged with
			// it for later reuse.
			if (rowView == null)
			{
				rowView = new LayerTableRowView ();
				rowView.Identifier = rowIdentifier;
			}
			return rowView;
		}

		public override bool ShouldSelectItem (NSOutlineView outlineView, NSObject item)
		{
			var currentObj = (LayerDisplayObject_Mac)item;
			var modifier = NSApplication.SharedApplication.CurrentEvent.ModifierFlags;

			if (anchorObj != null && modifier.HasFlag(NSEventModifierMask.ShiftKeyMask))
				return anchorObj.OriginalObject.Parent == currentObj.OriginalObject.Parent;
			else if (modifier.HasFlag(NSEventModifierMask.CommandKeyMask))
			{
				// A Command click is checked against the layer under the mouse. The screen mouse
				// position is converted to window and then outline coordinates. A point outside
				// every row yields no layer, and the selection is refused.
				var point = NSEvent.CurrentMouseLocation;
				var mouseRect = new CGRect(point, CGSize.Empty);
				var windowPoint = outlineView.Window.ConvertRectFromScreen(mouseRect).Location;
				var outlinePoint = outlineView.ConvertPointFromView(windowPoint, null);
				var obj = (LayerDisplayObject_Mac)outlineView.ItemAtRow(outlineView.GetRow(outlinePoint));

				return obj != null && obj.OriginalObject.Parent == currentObj.OriginalObject.Parent;
			}
			
			return true;
		}

		public override bool SelectionShouldChange (NSOutlineView outlineView)	
		{
			selectFromList = true;
			return true;
		}

		public override void SelectionDidChange (Foundation.NSNotification notification)
		{
			if (!selectFromList)	return;
			selectFromList = false;

			if (notification.Object is WithContextMenuOutlineView
				&& (notification.Object as WithContextMenuOutlineView).DataSource is LayerDataSource)
			{
				var view = (WithContextMenuOutlineView)notification.Object;

				if (view.SelectedRowCount == 0)
					anchorObj = null;
				else if (view.SelectedRowCount == 1)
					anchorObj = (LayerDisplayObject_Mac)view.ItemAtRow(view.SelectedRow);

				var dataSource = (LayerDataSource)view.DataSource;
				// Starts from the root items, given by a null parent, and recurses through
				// changeSelection.
				for (int i = 0; i < dataSource.GetChildrenCount(view, null); i++)
				{	
					var item = (LayerDisplayObject_Mac)dataSource.GetChild(view, i, null);
					changeSelection(view, item);
				}
			}
		}

		void changeSelection(WithContextMenuOutlineView view, LayerDisplayObject_Mac obj)
		{
			var row = view.RowForItem(obj);
			// A layer without a visible row, such as one inside a collapsed folder, gets -1 and
			// keeps its flag.
			if (row > -1)
				obj.IsSelected = view.IsRowSelected(row);

			if (obj.HasChildren)
				changeChildSelection(view, obj.Children);
		}

		void changeChildSelection(WithContextMenuOutlineView view, NSArray list)
		{
			for (nuint i = 0; i < list.Count; i++)
			{	
				var item = list.GetItem<LayerDisplayObject_Mac>(i);
				changeSelection(view, item);
			}
		}
	}
}
