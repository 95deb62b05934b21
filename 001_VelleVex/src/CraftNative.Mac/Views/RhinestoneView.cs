/*
 * Rhinestone view built on ViewBase and registered under its native class name, so it can be
 * created from a native handle or a nib archive; its setup adds nothing.
 */
using System;
using CraftNative.Mac.Views.Base;
using Foundation;

namespace CraftNative.Mac.Views
{
    [Register ("RhinestoneView")]
    public class RhinestoneView : ViewBase
    {
        public RhinestoneView (IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public RhinestoneView (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize ()
        {
            // nop
        }
    }
}
