/*
 * A designer-registered view that adds nothing to ViewBase: both native constructors call an empty
 * Initialize, and ReleaseDesignerOutlets has no outlets to release.
 */
using System;
using AppKit;
using CraftNative.Mac.Views.Base;
using Foundation;

namespace CraftNative.Mac.Views.Sticker
{
    [Register("StickerAddView")]
    public class StickerAddView : ViewBase
    {

        public StickerAddView(IntPtr handle) : base(handle)
        {
            Initialize();
        }
            
        [Export("initWithCoder:")]
        public StickerAddView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        void ReleaseDesignerOutlets()
        {
        }
    }
}
