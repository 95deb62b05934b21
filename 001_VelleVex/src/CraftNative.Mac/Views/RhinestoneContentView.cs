/*
 * Native view class for the rhinestone content area, creatable from a native handle or an archive;
 * its initialization adds nothing.
 */
using System;
using AppKit;
using Foundation;

namespace CraftNative.Mac.Views {
	[Register ("RhinestoneContentView")]
	public class RhinestoneContentView : NSView {
		public RhinestoneContentView (IntPtr handle) : base (handle)
		{
			Initialize();
		}

		[Export ("initWithCoder:")]
		public RhinestoneContentView (NSCoder coder) : base (coder)
		{
			Initialize();
		}

        void Initialize ()
        {
            // nop
        }
	}
}
