/*
 * Binds the shared collection-view delegate to ControlModeCollection. The entry at the row index
 * decides whether the item is active and enabled, and an accepted click writes that index to
 * SelectedControlModeIndex.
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
	public class ControlModeDelegate : CustomCollectionViewDelegate
	{
        public ControlModeDelegate(ControlViewModel viewModel, NSCollectionView collectionView)
			: base(i => viewModel.ControlModeCollection[i].IsActivated, 
				i => viewModel.ControlModeCollection[i].IsItemEnabled,
				i => { viewModel.SelectedControlModeIndex = i; })
		{
			CollectionView = collectionView;
			// Only entries present now are hooked, so IsActivated changes on entries added later
			// do not reload the view.
			foreach(var item in viewModel.ControlModeCollection)
				item.PropertyChanged += PropertyChanged;
		}
	}
}
