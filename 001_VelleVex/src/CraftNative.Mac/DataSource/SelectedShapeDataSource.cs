/*
 * Supplies one shape category's items to a collection view: one section per subcategory and one
 * item per ObjectData. Each cell receives its section and item index, the data's click action and
 * the prerendered image from ShapeImageDatas. ShapeImageDatas.CreateAllShapeList must already have
 * run on the same view model, because images are read with the same section and item indexes.
 * Headers show the subcategory name, and footers carry no content.
 */
using System;
using System.Linq;
using AppKit;
using CraftNative.Core.DisplayObjects;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Cell;
using Foundation;
using ScanCanvas.Figure.Svg.PathData;
using CraftNative.Core.Models;
using BCL.Core.Model;

namespace CraftNative.Mac.DataSource
{
    public class SelectedShapeDataSource : NSCollectionViewDataSource
    {
        private ObjectCategory objects;

        public MajorShapeTypes SubCategoryType {
            get;
            set;
        }

        public SelectedShapeDataSource(ObjectViewModel vm, MajorShapeTypes type)
        {
            SubCategoryType = type;
            // First throws if the view model has no category of this type.
            objects = vm.ObjectCategoryCollection.First(x => x.Type == SubCategoryType);
        }

        public override nint GetNumberOfSections(NSCollectionView collectionView) {
            return objects?.SubCategories.Count ?? 0;
        }

        public override NSCollectionViewItem GetItem(NSCollectionView collectionView, NSIndexPath indexPath)
        {
            // The "ShapeView" identifier must produce a ShapeItemView, otherwise the cast throws.
            var view = (ShapeItemView)collectionView.MakeItem("ShapeView", indexPath);
            view.SetObjectInfo((int)indexPath.Section, (int)indexPath.Item);
            if (objects != null)
            {
                view.ClickAction = objects.SubCategories[(int)indexPath.Section].ObjectDatas[(int) indexPath.Item].PressedAction;
            }
            var list = ShapeImageDatas.GetShapes(SubCategoryType);
            // The image lists were built in the same category, subcategory and item order as the
            // view model's collections, so the same indexes pick the matching thumbnail.
            view.SetImage(list[(int)indexPath.Section][(int)indexPath.Item]);

            return view;
        }

        public override nint GetNumberofItems(NSCollectionView collectionView, nint section)
        {
            return objects?.SubCategories[(int)section].ObjectDatas.Count ?? 0;
        }

        public override NSView GetView(NSCollectionView collectionView, NSString kind, NSIndexPath indexPath)
        {
            // Header and footer kinds get their own views; any other kind returns null.
            if (kind == NSCollectionElementKind.SectionHeader)
            {
                var headerView = (ShapeHeaderView)collectionView.MakeSupplementaryView(kind, "ShapeHeaderView", indexPath);
                if (objects != null)
                {
                    headerView.SetTitle(objects.SubCategories[(int)indexPath.Section].Name);
                }
                return headerView;
            }
            else if(kind == NSCollectionElementKind.SectionFooter)
            {
                return (ShapeFooterView)collectionView.MakeSupplementaryView(kind, "ShapeFooterView", indexPath);
            }
            return null;
        }
    }
}
