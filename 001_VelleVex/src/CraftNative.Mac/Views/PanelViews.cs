/*
 * Registers five ViewBase subclasses under Objective-C names so nibs can create them by class
 * name. Each adds only the two constructors AppKit needs: one taking a native handle, and one
 * exported as initWithCoder: for loading from a nib. All other behaviour comes from ViewBase.
 */
using System;
using CraftNative.Mac.Views.Base;
using Foundation;

namespace CraftNative.Mac.Views
{
    // The root views of the nibs whose controllers name their view's class: each draws its background colour.
    [Register("MainView")]
    public class MainView : ViewBase
    {
        /// <summary>
        /// Both constructors only pass through to ViewBase; the name given to Register is the class
        /// name a nib must use.
        /// </summary>
        public MainView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public MainView(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("LayerView")]
    public class LayerView : ViewBase
    {
        public LayerView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public LayerView(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("ImageTraceView")]
    public class ImageTraceView : ViewBase
    {
        public ImageTraceView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ImageTraceView(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("ShapeStretchView")]
    public class ShapeStretchView : ViewBase
    {
        public ShapeStretchView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public ShapeStretchView(NSCoder coder) : base(coder)
        {
        }
    }

    [Register("StickerView")]
    public class StickerView : ViewBase
    {
        public StickerView(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public StickerView(NSCoder coder) : base(coder)
        {
        }
    }
}
