/*
 * Supplies the control-mode collection view with one "ControlItem" item per entry of the view
 * model's ControlModeCollection. Each request makes a fresh or reused item. Inactive entries get
 * it unconfigured. Active entries get enabled state, tooltip and an icon whose name gains a
 * "_clicked" suffix when the entry's index equals SelectedControlModeIndex.
 */
using System;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views.Cell;
using Foundation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Mac.Binding.Views;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.CommandObject;
using CraftNative.Resources.Controls;
using ScanCanvas;
using CraftNative.Mac.Services;
using CraftNative.Mac.Views;
using CoreGraphics;
using BCL.Core.Interface;
using BCL.Core.DisplayObject;
using CraftNative.Mac.Utils;

namespace CraftNative.Mac.DataSource
{
	public class ControlDataSource : NSCollectionViewDataSource
	{
		private ControlViewModel viewModel;

		public ControlDataSource (ControlViewModel vm)
		{
			viewModel = vm;
		}

		#region implemented abstract members of NSCollectionViewDataSource

		public override NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath)
		{
			var model = viewModel.ControlModeCollection [(int)indexPath.Item];

			// Inactive entries need no setup, because the delegate sizes them to zero and they
			// take no space.
			if (!model.IsActivated)
				return collectionView.MakeItem ("ControlItem", indexPath);

			var item = collectionView.MakeItem ("ControlItem", indexPath) as ControlItemController;

			item.IsEnabled = model.IsItemEnabled;
			item.Tooltip = model.ToolTip;
			var imagePath = model.Icon;
			// Example: an entry with icon "X" at the selected index loads the image named
			// "X_clicked"; at any other index it loads "X".
			item.Image = NSImage.ImageNamed (viewModel.SelectedControlModeIndex == indexPath.Item ? imagePath + "_clicked" : imagePath);

			return item;
		}

		public override nint GetNumberofItems (NSCollectionView collectionView, nint section)
		{
			return viewModel.ControlModeCollection.Count;
		}

		#endregion
	}
}
