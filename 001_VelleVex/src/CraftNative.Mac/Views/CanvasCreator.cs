using AppKit;
using CraftNative.Core.Models;
using CraftNative.Mac.Bridge;
using ScanCanvas;
using ScanCanvas.Canvas;
using SkiaSharp;

namespace CraftNative.Mac.Views
{
    // Puts a canvas Manager in its view: the view draws it and hands it the user's input (an SCLFlippedView does),
    // the engine reads the view's size and has it redrawn after each change.
    public class CanvasCreator : ICanvasCreator
    {
        readonly NSView view;

        public CanvasCreator(NSView view)
        {
            this.view = view;
            ViewUpdateTimingManager.Instance.UpdateAllowed += Invalidate;
        }

        public SKSize ViewSize => new SKSize((float)view.Bounds.Width, (float)view.Bounds.Height);

        public void Attach(Manager manager)
        {
            if (view is SCLFlippedView canvasView)
            {
                canvasView.Manager = manager;
            }
            manager.CanvasManager.ScrollView = new ScrollViewerWrapper(view);
        }

        // Held while the views' updates are forbidden; UpdateAllowed catches up.
        public void Invalidate()
        {
            if (ViewUpdateTimingManager.Instance.IsUpdateForbidden)
            {
                return;
            }
            if (view is SCLFlippedView canvasView)
            {
                canvasView.Invalidate();
            }
            else
            {
                view.NeedsDisplay = true;
            }
        }
    }
}
