/*
 * Binds the shared collection-view delegate to ObjectModeCollection. The entry at the row decides
 * whether the item is active and enabled, and an accepted click sets SelectedObjectMode to it.
 * Each current entry's PropertyChanged is hooked so that IsActivated changes reload the view.
 */
using AppKit;
using BCL.Core.DisplayObject;
using CoreGraphics;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.ViewModels;
using Foundation;
using MvvmCross.Core.ViewModels;
using System;

namespace CraftNative.Mac.DataSource
{
	public class ObjectModeDelegate : CustomCollectionViewDelegate
	{
        public ObjectModeDelegate(MainViewModel viewModel, NSCollectionView collectionView)
			: base(i => viewModel.ObjectModeCollection[i].IsActivated, 
				i => viewModel.ObjectModeCollection[i].IsItemEnabled,
				i => { viewModel.SelectedObjectMode = viewModel.ObjectModeCollection[i]; })
		{
			CollectionView = collectionView;
			foreach(var item in viewModel.ObjectModeCollection)
				item.PropertyChanged += PropertyChanged;
		}
	}
}
