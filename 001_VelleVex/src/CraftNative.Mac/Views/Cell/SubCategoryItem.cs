/*
 * View registered as SubCategoryItem for interface-file loading. It is the typed view of
 * SubCategoryItemController, and both constructors call an empty Initialize.
 */
using System;
using AppKit;
using Foundation;
using ImageIO;

namespace CraftNative.Mac.Views.Cell
{
    [Register ("SubCategoryItem")]
    public class SubCategoryItem : NSView
    {
        public SubCategoryItem (IntPtr handle) : base (handle) 
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public SubCategoryItem(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }
    }
}
