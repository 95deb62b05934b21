/*
 * Adapts the shared delegate so that every item counts as active. A click is accepted only when
 * the item shown at that index is enabled, and the caller's callback handles the new index.
 */
using AppKit;
using BCL.Core.DisplayObject;
using CoreGraphics;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.ViewModels;
using Foundation;
using MvvmCross.Core.ViewModels;
using System;
using CraftNative.Mac.Views.Cell;

namespace CraftNative.Mac.DataSource
{
	public class PathFittingModeDelegate : CustomCollectionViewDelegate
	{
		public PathFittingModeDelegate(Action<int> selectionChanged, 
			NSCollectionView collectionView)
				: base(i => { return true; }, 
				i => { return (collectionView.ItemAtIndex(i) as ControlItemController).IsEnabled; }, 
				selectionChanged)
		{
			CollectionView = collectionView;
		}
	}
}
