/*
 * Drives a flow-layout collection view through three index-based callbacks supplied by subclasses.
 * Inactive items get a zero size, so they take no space. A click on a disabled item restores the
 * previous selection instead of firing the callback. PropertyChanged reloads the view when an
 * observed item reports IsActivated; subclasses attach it and set CollectionView.
 */
using AppKit;
using Foundation;
using System.Linq;
using System.ComponentModel;
using System;

namespace CraftNative.Mac.DataSource
{
	public class CustomCollectionViewDelegate : NSCollectionViewDelegateFlowLayout
	{
		private Func<int, bool> IsActivated;
		private Func<int, bool> IsItemEnabled;
		private Action<int> SelectionChanged;
		/// <summary>
		/// Last accepted row; it starts at 0, so a first click on a disabled item selects row 0.
		/// </summary>
		private int SelectedIndex;

		public CustomCollectionViewDelegate (
			Func<int, bool> isActivated,
			Func<int, bool> isItemEnabled,
			Action<int> selectionChanged)
		{
			IsActivated= isActivated;
			IsItemEnabled = isItemEnabled;
			SelectionChanged = selectionChanged;
		}

		public override CoreGraphics.CGSize SizeForItem (AppKit.NSCollectionView collectionView, AppKit.NSCollectionViewLayout collectionViewLayout, Foundation.NSIndexPath indexPath)
		{
			if(!IsActivated((int)indexPath.Item))
				return CoreGraphics.CGSize.Empty;
			else
				return (collectionViewLayout as NSCollectionViewFlowLayout).ItemSize;
		}
		
		public override void ItemsSelected(NSCollectionView collectionView, NSSet indexPaths)
		{
			// Only the first index path is read, so selection is handled as single.
			var row = (int)indexPaths.OfType<NSIndexPath>().First().Item;

			if (IsItemEnabled(row))
			{
				SelectedIndex = row;
				SelectionChanged(row);
				// Reloading re-runs the data source, so the icons switch to the newly selected
				// item.
				collectionView.ReloadData();
			}
			else
			{
				collectionView.SelectionIndexes = new NSIndexSet(SelectedIndex);
			}
		}

		protected NSCollectionView CollectionView {get;set;}
		
		protected void PropertyChanged (object sender, PropertyChangedEventArgs e)
		{
			if(e.PropertyName == "IsActivated")
				CollectionView?.ReloadData();
		}
	}
}
