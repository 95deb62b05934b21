/*
 * Runs its own canvas manager, set up through DrawableViewModel, and listens to two canvas message
 * ids once the manager exists. SetImage must run first, because ToCanvas, and with it GetStrokes,
 * CreateForms and ShowResult, reads the image field. Strokes drawn with the free-hand tool are
 * recorded as they finish and coloured by pen. Paths move between the image's pixels and canvas
 * coordinates through one scale-and-offset matrix, copying them each time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CraftNative.Core.Models;
using ScanCanvas;
using ScanCanvas.Figure;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Geometry;
using ScanCanvas.Messages;
using ScanCanvas.Tool;
using SkiaSharp;

namespace CraftNative.Core.ViewModels
{
    // The image trace dialog's canvas: the image, the area pen's strokes and the traced lines' preview.
    public class ImageTraceCanvasViewModel : DrawableViewModel
    {
        public enum PenMode
        {
            None,
            Add,
            Reduce,
            Eraser,
        }

        // Resolution the image is placed at, here and on the main canvas.
        public const double ImageDpi = 96;

        const uint AddStrokeColor = 0xFF00A000, ReduceStrokeColor = 0xFFE00000;

        // Each stroke of the area pen: true when it adds to the area.
        readonly Dictionary<IFreeForm, bool> strokes = new Dictionary<IFreeForm, bool>();
        /// <summary>
        /// Null until SetImage runs. SetImageVisible and the size strings check for null, but
        /// ToCanvas does not.
        /// </summary>
        IFreeForm image;
        /// <summary>
        /// The layer of the last traced preview, kept so the next ShowResult can remove it.
        /// </summary>
        Layer previewLayer;

        public event Action StrokesChanged;

        public Manager ImageTraceCanvasManager => Manager;

        public PenMode Pen { get; private set; }

        public bool HasStrokes => strokes.Count > 0;

        public string SelectedImageWidthWithUnit => WithUnit(image?.Bounds.Width);

        public string SelectedImageHeightWithUnit => WithUnit(image?.Bounds.Height);

        protected override void InitializeManager()
        {
            // Subscribes only to these two ids, which OnCanvasMessage then tells apart.
            Manager.MessageCenter.AddReceiver(OnCanvasMessage, new[] { 100, 1501 });
        }

        // The image alone on the canvas, locked, in view.
        public void SetImage(byte[] data)
        {
            Manager.CreateNew("");
            strokes.Clear();
            // The stroke table and preview layer are reset together with the canvas, so nothing
            // from the previous image is kept.
            previewLayer = null;
            image = Manager.SCObjectImpl.AddImage(data, new Dpi(ImageDpi, ImageDpi));
            image.Locked = true;
            Manager.ClearSelection();
            // Zooms the view to the image's bounds so the whole image is in view.
            Manager.CanvasManager.FitRect(image.Bounds);
            RaisePropertyChanged(() => SelectedImageWidthWithUnit);
            RaisePropertyChanged(() => SelectedImageHeightWithUnit);
        }

        public void SetImageVisible(bool visible)
        {
            if (image == null) return;
            // SetVisible acts on the selection, so the image is selected just for the call and the
            // selection is cleared afterwards.
            Manager.SelectionImpl.Select(image);
            Manager.SCObjectImpl.SetVisible(visible);
            Manager.ClearSelection();
        }

        // The pens draw with the free-hand tool; the eraser removes the strokes it clicks.
        public void SetPen(PenMode pen)
        {
            Pen = pen;
            if (pen == PenMode.Add || pen == PenMode.Reduce)
            {
                Manager.ToolManager.ChangeTool<ToolInputFreeHand>();
            }
            else
            {
                Manager.ToolManager.ChangeTool<ToolSelect>();
            }
        }

        public void ClearStrokes()
        {
            Remove(strokes.Keys.ToList());
        }

        // The strokes that add (or reduce) the area, in the image's pixels.
        public IEnumerable<SKPath> GetStrokes(bool added)
        {
            // The inverse matrix turns canvas coordinates back into image pixels.
            var toPixels = ToCanvas.Invert();
            return strokes.Where(s => s.Value == added).Select(s => Transformed(s.Key.Figure.Path, toPixels));
        }

        // Cutting lines of paths in the image's pixels, placed where the image is.
        public IFreeForm[] CreateForms(IEnumerable<SKPath> pixelPaths)
        {
            // Each path is copied and moved onto the image, then built as a cut line.
            return pixelPaths.Select(p => (IFreeForm)FreeFormBuilder.Create(Transformed(p, ToCanvas), CutDrawType.CUT)).ToArray();
        }

        // The traced lines over the image, replacing the last ones.
        public void ShowResult(IEnumerable<SKPath> pixelPaths)
        {
            // Removes only the previous preview layer, so the strokes and the image stay on their
            // own layers.
            if (previewLayer != null) Manager.LayerManager.Remove(previewLayer);
            var drawingLayer = Manager.LayerManager.Selected;
            previewLayer = Manager.LayerManager.Create("Preview");
            // AddFreeFormToCanvas adds to the selected layer, so the preview layer is selected for
            // the call and the drawing layer afterwards.
            Manager.LayerManager.Selected = previewLayer;
            var forms = CreateForms(pixelPaths);
            foreach (var form in forms) form.Locked = true;
            Manager.SCObjectImpl.AddFreeFormToCanvas(forms, null, false);
            Manager.LayerManager.Selected = drawingLayer;
        }

        SKMatrix ToCanvas
        {
            get
            {
                var bounds = image.Bounds;
                // One scale from the width serves both axes. For example, a 960-pixel-wide bitmap
                // shown 240 units wide gives 0.25, and the translation then moves the origin to
                // the image's top-left corner.
                var scale = (float)(bounds.Width / image.Figure.Bitmap.Width);
                return SKMatrix.CreateScaleTranslation(scale, scale, (float)bounds.Left, (float)bounds.Top);
            }
        }

        static SKPath Transformed(SKPath path, SKMatrix matrix)
        {
            // Works on a copy, so the stored stroke or the caller's path is never transformed in
            // place.
            var copy = new SKPath(path);
            copy.Transform(matrix);
            return copy;
        }

        static string WithUnit(double? sc)
        {
            // With no image, the size strings are empty.
            if (sc == null) return "";
            var units = UnitManager.Instance;
            // The number of decimals comes from the unit settings, so a setting of 1 gives the
            // format "F1".
            return units.ConvertUnitFromSC(sc.Value).ToString("F" + units.Decimal) + " " + units.DisplayString;
        }

        void OnCanvasMessage(SCMessageBase message)
        {
            var selected = Manager.SelectionImpl.SelectedItems.OfType<IFreeForm>().ToList();
            // A stroke is recorded only while a drawing pen is active and exactly one free form is
            // selected; any other message, or a selection of another size, is ignored.
            if (message.Id == 1501 && (Pen == PenMode.Add || Pen == PenMode.Reduce) && selected.Count == 1)
            {
                // Using the form as the key means a stroke recorded again keeps one entry, and its
                // flag follows the current pen.
                strokes[selected[0]] = Pen == PenMode.Add;
                selected[0].SetStrokeColor(Pen == PenMode.Add ? AddStrokeColor : ReduceStrokeColor);
                // Clearing the selection leaves the free-hand tool free for the next stroke.
                Manager.ClearSelection();
                StrokesChanged?.Invoke();
            }
            else if (message.Id == 100 && Pen == PenMode.Eraser)
            {
                Remove(selected.Where(strokes.ContainsKey).ToList());
            }
        }

        void Remove(List<IFreeForm> erased)
        {
            // Returns early on an empty list, so StrokesChanged is not raised for nothing.
            if (erased.Count == 0) return;
            foreach (var stroke in erased) strokes.Remove(stroke);
            // Delete removes whatever is selected, so the selection is cleared before only the
            // erased strokes are added to it.
            Manager.ClearSelection();
            foreach (var stroke in erased) Manager.SelectionImpl.Add(stroke);
            Manager.SCObjectImpl.Delete();
            StrokesChanged?.Invoke();
        }
    }
}
