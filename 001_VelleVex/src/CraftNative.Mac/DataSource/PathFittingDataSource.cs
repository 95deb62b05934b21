/*
 * Supplies a collection view from any list of PropertyDisplayObject<T>. Selection and enabled
 * state are read through callbacks on every item request, so each reload reflects their current
 * values. Every item shares one enabled state, shows DisplayName as its tooltip and uses
 * ImagePath, with a "_clicked" suffix for the selected entry.
 */
using AppKit;
using BCL.Core.DisplayObject;
using BCL.Core.Interface;
using Foundation;
using System.Collections.Generic;
using CraftNative.Mac.Views.Cell;
using System;

namespace CraftNative.Mac.DataSource
{
	public class PathFittingDataSource<T> : NSCollectionViewDataSource
	{		
		IList<PropertyDisplayObject<T>> collection;
		Func<PropertyDisplayObject<T>> getSelected;
		Func<bool> getEnabled;

		public PathFittingDataSource(IList<PropertyDisplayObject<T>> collection, Func<PropertyDisplayObject<T>> getSelected, Func<bool> getEnabled)
		{
			this.collection = collection;
			this.getSelected = getSelected;
			this.getEnabled = getEnabled;
		}

		#region implemented abstract members of NSCollectionViewDataSource

		public override NSCollectionViewItem GetItem (NSCollectionView collectionView, NSIndexPath indexPath)
		{
			var model = collection [(int)indexPath.Item];
			var item = collectionView.MakeItem ("ControlItem", indexPath) as ControlItemController;

			item.IsEnabled = getEnabled();
			item.Tooltip = model.DisplayName;
			var imagePath = model.ImagePath;
			// If the selected value is not in the list, IndexOf gives -1 and no item shows as
			// clicked.
			item.Image = NSImage.ImageNamed (collection.IndexOf(getSelected()) == indexPath.Item ? imagePath + "_clicked" : imagePath);

			return item;
		}

		public override nint GetNumberofItems (NSCollectionView collectionView, nint section)
		{
			return collection.Count;
		}

		#endregion
	}
}
