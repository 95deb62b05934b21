using AppKit;
using Foundation;

namespace CraftNative.Mac.Views
{
    partial class RhinestoneViewController
    {
        [Outlet]
        NSClipView clipView { get; set; }

        [Outlet]
        NSScrollView scrollView { get; set; }

        void ReleaseDesignerOutlets ()
        {
            if (clipView != null) {
                clipView.Dispose ();
                clipView = null;
            }

            if (scrollView != null) {
                scrollView.Dispose ();
                scrollView = null;
            }
        }
    }
}
