/*
 * Feeds an outline view from the layer tree held by MacTreeKeeper, treating a null item as the
 * root and reading children from each LayerDisplayObject_Mac. Drag and drop runs in order.
 * DraggingSessionWillBegin stores the dragged items and marks them selected. ValidateDrop and
 * AcceptDrop then turn the drop position into a target layer plus an InsertionPosition, and the
 * target's OriginalObject decides on and performs the move. Only the first dragged item takes part
 * in those checks.
 */
using System;
using System.Linq;
using AppKit;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Services;
using CraftNative.Mac.Views.Cell;
using CraftNative.Mac.Views.CustomControl;
using Foundation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Binding.Views;
using ScanCanvas;

using CoreGraphics;
using BCL.Core.DisplayObject;
using CraftNative.Mac.Utils;
using BCL.Core.Interface;

namespace CraftNative.Mac.DataSource
{
	public class LayerDataSource : NSOutlineViewDataSource
	{
		/// <summary>
		/// Items of the current drag, set when the drag starts and cleared only after an accepted
		/// drop.
		/// </summary>
		NSArray _layerBeingDragged;

		public override NSObject GetChild (NSOutlineView outlineView, nint childIndex, NSObject item)
		{
			nuint index = (nuint)childIndex;
			return item as LayerDisplayObject_Mac != null ?
				(item as LayerDisplayObject_Mac).Children.GetItem<LayerDisplayObject_Mac> (index) :
				MacTreeKeeper.Instance.LayerTree.Children.GetItem<LayerDisplayObject_Mac> (index);
		}

		public override nint GetChildrenCount (NSOutlineView outlineView, NSObject item)
		{
			return item as LayerDisplayObject_Mac != null ?
				(item as LayerDisplayObject_Mac).Children.Count :
				MacTreeKeeper.Instance.LayerTree.Children.Count;
		}

		public override bool ItemExpandable (NSOutlineView outlineView, NSObject item)
		{
			return item as LayerDisplayObject_Mac != null ?
				(item as LayerDisplayObject_Mac).HasChildren : false;
		}

		public override INSPasteboardWriting PasteboardWriterForItem (NSOutlineView outlineView, NSObject item)
		{
			// Each layer object is its own pasteboard writer; the cast throws for any other item
			// type.
			return (LayerDisplayObject_Mac)item;
		}

		public override void DraggingSessionWillBegin (NSOutlineView outlineView, NSDraggingSession session,
			CGPoint screenPoint, NSArray draggedItems)
		{
			this._layerBeingDragged = draggedItems;

			outlineView.DeselectAll (null);
			for (nuint i = 0; i < _layerBeingDragged.Count; i++) { 
				_layerBeingDragged.GetItem<LayerDisplayObject_Mac>(i).IsSelected = true;
			}
		}

		public override NSDragOperation ValidateDrop (NSOutlineView outlineView, NSDraggingInfo info, 
			NSObject item, nint index)
		{
			var toObj = convertItemToDestObj (item, index);
			// With no target, for example when dropping onto a layer that is not a folder, the
			// drop is refused.
			if (toObj == null)return NSDragOperation.None;

			var fromLayerDisplayObject_Mac = getDraggedObject ();		
			if (fromLayerDisplayObject_Mac != null) {
				// The target layer decides whether the insertion guide, and so the move, is
				// offered for this dragged layer.
				if (!toObj.OriginalObject.ShouldShowInsertionGuide (fromLayerDisplayObject_Mac.OriginalObject))
					return NSDragOperation.None;

				return NSDragOperation.Move;
			}

			return NSDragOperation.None;
		}

		public override bool AcceptDrop (NSOutlineView outlineView, NSDraggingInfo info, NSObject item, nint index)
		{
			var toObj = convertItemToDestObj (item, index);
			if (toObj == null)return false;

			var fromLayerDisplayObject_Mac = getDraggedObject ();
			if (fromLayerDisplayObject_Mac != null && toObj.OriginalObject.CanDrop (fromLayerDisplayObject_Mac.OriginalObject)) {
				toObj.OriginalObject.DropAction (fromLayerDisplayObject_Mac.OriginalObject, toObj.OriginalObject);
				// Cleared so that getDraggedObject returns null until the next drag begins.
				_layerBeingDragged = null;

				return true;
			}

			return false;
		}

		/// <summary>
		/// Maps the outline view's drop proposal to the layer the drop applies to and records on it
		/// where the insertion goes. Index -1 means dropping onto the item itself, which only a
		/// folder accepts, as Inner. Otherwise index is a gap among the item's children, or among
		/// the root's when item is null. Gap 0 targets the first child as Top. A gap before a
		/// folder targets the previous sibling as Bottom. A gap before any other layer targets that
		/// layer as Center. The gap after the last child targets the last child as Bottom. Example:
		/// with children [A, folder F], index 1 gives A with Bottom.
		/// </summary>
		LayerDisplayObject_Mac convertItemToDestObj (NSObject item, nint index)
		{
			var objectOnMouse = (LayerDisplayObject_Mac)item;

			LayerDisplayObject_Mac toObj = null;
			if (index == -1)
			{
				toObj = (objectOnMouse != null && objectOnMouse.OriginalObject.LayerType == LayerTypes.Folder)
					? objectOnMouse : null;

				if (toObj != null)
					toObj.OriginalObject.InsertionPosition = InsertionPosition.Inner;
			}
			else
			{
				var children = item == null
					? MacTreeKeeper.Instance.LayerTree.Children : objectOnMouse.Children;
				
				if (index < children.Count)
				{
					toObj = children.GetItem<LayerDisplayObject_Mac>((nuint)index);
					if (index == 0)
						toObj.OriginalObject.InsertionPosition = InsertionPosition.Top;
					else if (toObj.OriginalObject.LayerType == LayerTypes.Folder)
					{
						toObj = children.GetItem<LayerDisplayObject_Mac>((nuint)index -1);
						toObj.OriginalObject.InsertionPosition = InsertionPosition.Bottom;						
					}
					else
						toObj.OriginalObject.InsertionPosition = InsertionPosition.Center;
				}
				else
				{
					if (index == children.Count)
					{
						toObj = children.GetItem<LayerDisplayObject_Mac>((nuint)index - 1); 
						toObj.OriginalObject.InsertionPosition = InsertionPosition.Bottom;
					}
				}
			}

			return toObj;
		}

		/// <summary>
		/// Returns the first dragged item, or null when no drag is stored or the stored list is
		/// empty.
		/// </summary>
		LayerDisplayObject_Mac getDraggedObject()
		{
			return _layerBeingDragged == null || _layerBeingDragged.Count <= 0
				? null : _layerBeingDragged.GetItem<LayerDisplayObject_Mac>(0);
		}
	}
}
