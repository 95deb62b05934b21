/*
 * Supplies the object-mode collection view with one "ControlItem" item per ObjectModeCollection
 * entry. Inactive entries return the item unconfigured. Active ones are always enabled and load an
 * icon with a "_clicked" suffix when the entry is the view model's SelectedObjectMode. They show
 * either the standard tooltip text or a custom tooltip view filled with the entry's title and
 * text.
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
using CraftNative.Mac.Views.CustomTooltip;

namespace CraftNative.Mac.DataSource
{
	public class ObjectDataSource : NSCollectionViewDataSource
	{	
		private MainViewModel viewModel;

		public ObjectDataSource (MainViewModel vm)
		{
			viewModel = vm;
		}

		#region implemented abstract members of NSCollectionViewDataSource

		public override NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath)
		{
			var model = viewModel.ObjectModeCollection [(int)indexPath.Item];

			if (!model.IsActivated)
				return collectionView.MakeItem ("ControlItem", indexPath);

			var item = collectionView.MakeItem ("ControlItem", indexPath) as ControlItemController;
			
			var imagePath = model.Icon;
			item.Image = NSImage.ImageNamed (model == viewModel.SelectedObjectMode ? imagePath + "_clicked" : imagePath);
		
			if (model.IsStandardToolTip)
			{
				item.Tooltip = model.ToolTip;
				// Clearing the custom tooltip keeps a reused item from carrying one over from an
				// earlier entry.
				item.SetCustomTooltip(null);
			}
			else
			{
				// The standard tooltip is blanked so that only the custom view appears.
				item.Tooltip = "";

				var tooltipView = ImageTraceWindowController.Instance; 
				tooltipView.TooltipTitle = model.ToolTipTitle;
				tooltipView.TooltipComment = model.ToolTip;

				item.SetCustomTooltip(tooltipView);
			}
			item.IsEnabled = true;
			return item;
		}

		public override nint GetNumberofItems (NSCollectionView collectionView, nint section)
		{
			return viewModel.ObjectModeCollection.Count;
		}

		#endregion
	}
}
