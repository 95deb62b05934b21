/*
 * Collection view item whose view is a SubCategoryItem. It exposes Image and Tooltip as observable
 * properties for bindings in that view. It can be created in code, which loads the
 * "SubCategoryItem" nib from the main bundle, or from an interface file.
 */
using System;
using Foundation;
using AppKit;
using ObjCRuntime;

namespace CraftNative.Mac.Views.Cell
{
    [Register("SubCategoryItemController")]
    public class SubCategoryItemController : NSCollectionViewItem
    {
        NSImage image;
        string tooltip;

        public SubCategoryItemController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SubCategoryItemController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        public SubCategoryItemController() : base("SubCategoryItem", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        /// <summary>
        /// Hides the base View with a typed version. The cast throws if the loaded view is not a
        /// SubCategoryItem.
        /// </summary>
        new public SubCategoryItem View
        {
            get
            {
                return (SubCategoryItem)base.View;
            }
        }

        /// <summary>
        /// Image and Tooltip raise change notices under their exported keys, so bound controls in
        /// the view update when they are set.
        /// </summary>
        [Export("Image")]
        public NSImage Image
        {
            get
            {
                return image;
            }
            set
            {
                WillChangeValue("Image");
                image = value;
                DidChangeValue("Image");
            }
        }

        [Export("Tooltip")]
        public string Tooltip
        {
            get
            {
                return tooltip;
            }
            set
            {
                WillChangeValue("Tooltip");
                tooltip = value;
                DidChangeValue("Tooltip");
            }
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
