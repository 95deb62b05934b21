using System;
using ScanCanvas.InputDevices;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using ScanCanvas.Tool;

namespace CraftNative.Core.Models.Canvas.Tool
{
    // The zoom tool: a click zooms in or out at the point, a drag zooms to the rectangle dragged.
    public class ToolZoomEx : ToolZoom
    {
        // A drag shorter than this (view pixels) is a click.
        const double MinDragPixels = 4;

        Point? start;

        protected override void OnMouseDown(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            start = button == MouseButton.Left ? p : (Point?)null;
            base.OnMouseDown(button, p, keys);
        }

        protected override void OnMouseUp(MouseButton button, Point p, ModifierKeyCombination keys)
        {
            var from = start ?? p;
            start = null;
            var cm = Manager.CanvasManager;
            var width = Math.Abs(p.X - from.X);
            var height = Math.Abs(p.Y - from.Y);
            if (Math.Max(width, height) * cm.Scale < MinDragPixels)
            {
                base.OnMouseUp(button, p, keys);
                return;
            }
            cm.FitRect(new Rect(Math.Min(p.X, from.X), Math.Min(p.Y, from.Y), width, height));
            Manager.MessageCenter.Send(new CanvasMessage_ZoomEnd());
        }
    }
}
