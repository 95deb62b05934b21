/*
 * Defines an empty native view registered with the Objective-C runtime, built from either a native
 * handle or a coder, with no setup of its own.
 */
using System;
using CraftNative.Mac.Views.Base;
using Foundation;

namespace CraftNative.Mac.Views
{
    [Register("AboutView")]
    public class AboutView : ViewBase
    {
        public AboutView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public AboutView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        void Initialize()
        {
        }
    }
}
