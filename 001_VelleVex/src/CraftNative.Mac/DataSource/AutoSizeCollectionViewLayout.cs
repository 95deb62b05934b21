/*
 * Lays out shape thumbnails in collection views. LeftAlignFlowLayout takes the positions computed
 * by the standard flow layout and moves each row's items to the left, packing them side by side.
 * SelectedShapeDataFlowLayout sets a fixed item size, insets and zero spacing for each shape type,
 * and only the line type gets a header and footer. The delegate instead sizes each item from its
 * thumbnail size in the matching ObjectCategory.
 */
using CoreGraphics;
using AppKit;
using System;
using Foundation;
using CraftNative.Core.Services;
using CraftNative.Core.DisplayObjects;
using System.Linq;
using CraftNative.Core.ViewModels;
using ScanCanvas;
using BCL.Core.Model;

namespace CraftNative.Mac.DataSource
{
    public class LeftAlignFlowLayout : NSCollectionViewFlowLayout
    {
        /// <summary>
        /// Each attribute is copied before it is changed, so the base layout's own attributes stay
        /// untouched. Headers and footers, which have a non-null RepresentedElementKind, are copied
        /// unchanged and do not move the row offset.
        /// </summary>
        public override NSCollectionViewLayoutAttributes[] GetLayoutAttributesForElements(CGRect rect)
        {
            var baseAttributes = base.GetLayoutAttributesForElements(rect);
            // Null or empty results are passed straight through, since there is no first frame to
            // take a row top from.
            if(baseAttributes == null || baseAttributes.Length == 0)
            {
                return baseAttributes;
            }
            var newAttributes = new NSCollectionViewLayoutAttributes[baseAttributes.Length];
            var offset = SectionInset.Left;
            var top = baseAttributes[0].Frame.Y;

            var index = 0;
            foreach (var attributes in baseAttributes)
            {
                newAttributes[index] = (NSCollectionViewLayoutAttributes)attributes.Copy();
                if (attributes.RepresentedElementKind == null)
                {
                    // A frame lower than the current row top starts a new row, so the offset goes
                    // back to the left inset. With inset 5, spacing 0 and 62-wide items, the x
                    // positions are 5, 67, 129, and then 5 again on the next row.
                    if(attributes.Frame.Y > top)
                    {
                        offset = SectionInset.Left;
                        top = attributes.Frame.Y;
                    }
                    var frame = attributes.Frame;
                    frame.X = offset;
                    newAttributes[index].Frame = frame;

                    offset += newAttributes[index].Frame.Width + MinimumInteritemSpacing;
                }
                index++;
            }
            return newAttributes;
        }
    }

    public class SelectedShapeDataFlowLayout : LeftAlignFlowLayout {

        public SelectedShapeDataFlowLayout(MajorShapeTypes type) {
            ItemSize = GetFlowLayoutItemSize(type);
            // Insets are given as top, left, bottom, right, so each row starts at x = 5.
            SectionInset = new NSEdgeInsets(1, 5, 1, 10);
            MinimumInteritemSpacing = 0;
            MinimumLineSpacing = 0;
            // Only the line type gets non-zero header and footer sizes; the other types keep zero
            // reference sizes and show no section headers or footers.
            if (type == MajorShapeTypes.MAJOR_TYPE_LINE) {
                HeaderReferenceSize = new CGSize(0, 30);
                FooterReferenceSize = new CGSize(0, 20);
            }
        }

        /// <summary>
        /// The ADACEL type and any unlisted type fall back to 96×96.
        /// </summary>
        private static CGSize GetFlowLayoutItemSize(MajorShapeTypes type) {
            switch (type) {
                case MajorShapeTypes.MAJOR_TYPE_LINE:
                    return new CGSize(62, 62);
                case MajorShapeTypes.MAJOR_TYPE_TEXT:
                    return new CGSize(206, 59);
                case MajorShapeTypes.MAJOR_TYPE_LAUNCHER:
                    return new CGSize(138, 76);
                case MajorShapeTypes.MAJOR_TYPE_SNIPPET:
                    return new CGSize(214, 214);
                case MajorShapeTypes.MAJOR_TYPE_WB:
                    return new CGSize(46, 46);
                case MajorShapeTypes.MAJOR_TYPE_ADACEL:
                default:
                    return new CGSize(96, 96);
            }
        }
    }
    public class AutoSizeCollectionViewDelegateFLowLayout : NSCollectionViewDelegateFlowLayout
    {
        ObjectCategory objects;

        public MajorShapeTypes SubCategoryType
        {
            get;
            set;
        }

        public AutoSizeCollectionViewDelegateFLowLayout(ObjectViewModel vm, MajorShapeTypes type)
        {
            SubCategoryType = type;
            // First throws if the view model has no category of this type.
            objects = vm.ObjectCategoryCollection.First(x => x.Type == SubCategoryType);
        }

        public override CGSize SizeForItem(NSCollectionView collectionView, NSCollectionViewLayout collectionViewLayout, NSIndexPath indexPath)
        {
            if (objects != null)
            {
                var data = objects.SubCategories[(int)indexPath.Section].ObjectDatas[(int)indexPath.Item];
                // Adds 14 points to each thumbnail dimension, so a 48×48 thumbnail gives a 62×62
                // item. Section and item are used as indexes into SubCategories and ObjectDatas.
                return new CGSize(data.ThumbnailWidth + 14, data.ThumbnailHeight + 14);
            }
            // Used only when no category is held, falling back to the layout's fixed ItemSize.
            return (collectionViewLayout as NSCollectionViewFlowLayout).ItemSize;
        }
    }
}
