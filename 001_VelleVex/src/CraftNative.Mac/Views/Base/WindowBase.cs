/*
 * Window that takes its title from its controller's WindowTitle when the nib loads, and exposes
 * its controller as WindowControllerBase.
 */
using AppKit;
using ObjCRuntime;
using System;
using CraftNative.Mac.Utils;
using CoreGraphics;
using Foundation;

namespace CraftNative.Mac.Views.Base
{
    public class WindowBase : NSWindow
    {
        public WindowBase(nint handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public WindowBase(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }

        public override void AwakeFromNib()
        {
            base.AwakeFromNib();
            // The window controller must already be attached here, because its WindowTitle is read
            // directly.
            this.Title = WindowController.WindowTitle;
        }

		public new WindowControllerBase WindowController
		{
			get
			{
				// The direct cast throws if the controller is some other NSWindowController type.
				return (WindowControllerBase)base.WindowController;
			}
			set
			{
				base.WindowController = value;
			}
		}
    }
}
