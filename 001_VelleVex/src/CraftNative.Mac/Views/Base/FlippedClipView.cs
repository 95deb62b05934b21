/*
 * Puts the clip view's own background settings and document view into a clip view whose IsFlipped
 * is true, so AppKit measures y down from the top-left corner.
 */
using AppKit;
using Foundation;

namespace CraftNative.Mac.Views.Base
{
    public class FlippedClipView : NSClipView
    {
        public override bool IsFlipped
        {
            get
            {
                return true;
            }
        }
        public static NSClipView GetFlippedClipView(NSClipView currentClipView)
        {
            // Only the background flag, background colour and document view carry over. Any other
            // setting of the old clip view is lost, and the caller has to install the returned
            // view.
            var newClipView = new FlippedClipView
            {
                DrawsBackground = currentClipView.DrawsBackground,
                BackgroundColor = currentClipView.BackgroundColor,
                DocumentView = currentClipView.DocumentView,
            };
            return newClipView;
        }
    }
}
