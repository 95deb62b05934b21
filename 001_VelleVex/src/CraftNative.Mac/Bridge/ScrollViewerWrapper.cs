using AppKit;

namespace CraftNative.Mac.Bridge
{
    // The scrolling side of a canvas view, as the engine's CanvasManager.ScrollView hands it back:
    // MenuDelegate gives the keyboard back to the canvas when its context menu closes.
    public class ScrollViewerWrapper
    {
        public ScrollViewerWrapper(NSView canvasView)
        {
            CanvasView = canvasView;
            MenuDelegate = new CanvasMenuDelegate(canvasView);
        }

        public NSView CanvasView { get; }

        public NSMenuDelegate MenuDelegate { get; }

        class CanvasMenuDelegate : NSMenuDelegate
        {
            readonly NSView canvasView;

            public CanvasMenuDelegate(NSView canvasView)
            {
                this.canvasView = canvasView;
            }

            public override void MenuDidClose(NSMenu menu)
            {
                canvasView.Window?.MakeFirstResponder(canvasView);
            }
        }
    }
}
