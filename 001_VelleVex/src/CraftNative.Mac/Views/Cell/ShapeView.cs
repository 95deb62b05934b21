/*
 * Plain view registered by class name for interface-file loading. Both native constructors call an
 * empty Initialize.
 */
using System;
using AppKit;
using Foundation;
using ImageIO;

namespace CraftNative.Mac.Views.Cell
{
    [Register ("ShapeView")]
    public class ShapeView : NSView
    {
        public ShapeView (IntPtr handle) : base (handle) 
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ShapeView(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }
    }
}
