/*
 * Window controller that loads a nib, by default WindowBase, and holds a title for WindowBase to
 * apply when it loads.
 */
using System;
using AppKit;
using Foundation;

namespace CraftNative.Mac.Views.Base
{
    public class WindowControllerBase : NSWindowController
    {
        public WindowControllerBase(nint handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public WindowControllerBase(NSCoder coder) : base(coder)
        {
		}
		public WindowControllerBase() : base("WindowBase")
		{
		}

		public WindowControllerBase(string windowNibName, NSViewController contentViewController) : base(windowNibName)
        {
            ContentViewController = contentViewController;
            // The title is copied once at construction, so later changes to the content
            // controller's Title do not reach WindowTitle.
            WindowTitle = ContentViewController.Title;
        }

		public string WindowTitle
        {
            get;
            set;
        }
    }
}
