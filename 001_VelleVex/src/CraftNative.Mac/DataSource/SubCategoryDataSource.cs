/*
 * Fills the category selector with one item per object category in the view model. Inactive
 * categories get an item created from the "SubCategoryItem" identifier with no image or tooltip
 * set. Active ones get their icon and name as tooltip, with the icon swapped for its "_clicked"
 * variant when the category is selected.
 */
using AppKit;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Views.Cell;
using Foundation;

namespace CraftNative.Mac.DataSource
{
    public class SubCategoryDataSource : NSCollectionViewDataSource
    {
        ObjectViewModel viewModel;

        public SubCategoryDataSource(ObjectViewModel vm)
        {
            viewModel = vm;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            var objectCategory = viewModel.ObjectCategoryCollection[(int)indexPath.Item];

            // Inactive categories are returned before the cast, so only active ones are treated as
            // SubCategoryItemController.
            if(objectCategory.IsActivated == false)
            {
                return collectionView.MakeItem("SubCategoryItem", indexPath);
            }

            var cell =  (SubCategoryItemController)collectionView.MakeItem("SubCategoryItem", indexPath);
            var icon = objectCategory.Icon;
            // The selected category is matched by Type. An icon named "shape" becomes
            // "shape_clicked" when its category is selected.
            cell.Image = NSImage.ImageNamed(objectCategory.Type == viewModel.SelectedCategory.Type ? icon + "_clicked" : icon);
            cell.Tooltip = objectCategory.Name;

            return cell;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            // GetNumberOfSections is not overridden, so the count is for a single section.
            return viewModel.ObjectCategoryCollection.Count;
        }
    }
}
