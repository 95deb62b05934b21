/*
 * Binds the shared collection-view delegate to ObjectCategoryCollection. The entry at the row
 * decides whether the item is active and enabled, and an accepted click sets SelectedCategory to
 * that entry. Each current entry's PropertyChanged is hooked so that IsActivated changes reload
 * the view.
 */
using AppKit;
using BCL.Core.DisplayObject;
using CoreGraphics;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.ViewModels;
using Foundation;
using MvvmCross.Core.ViewModels;
using System.Linq;
using System;

namespace CraftNative.Mac.DataSource
{
	public class ObjectCategoryDelegate : CustomCollectionViewDelegate
	{	
		public ObjectCategoryDelegate(ObjectViewModel viewModel, NSCollectionView collectionView)
			: base(i => viewModel.ObjectCategoryCollection[i].IsActivated,
				i => viewModel.ObjectCategoryCollection[i].IsItemEnabled,
				i => { viewModel.SelectedCategory = viewModel.ObjectCategoryCollection[i]; })
		
		{
            CollectionView = collectionView;
			foreach(var item in viewModel.ObjectCategoryCollection)
				item.PropertyChanged += PropertyChanged;
		}

		public override void ItemsSelected (NSCollectionView collectionView, NSSet indexPaths)
		{
			base.ItemsSelected(collectionView, indexPaths);
			var row = (int)indexPaths.OfType<NSIndexPath>().First().Item;
			// Runs after the base handling and scrolls to the clicked item, even when the click on
			// a disabled item was refused.
			var rect = collectionView.FrameForItemAtIndex(row);
						
			collectionView.ScrollRectToVisible(rect);
		}
	}
}
