using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CraftNative.Core.Services;
using CraftNative.Core.Utils;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Canvas;
using SkiaSharp;

namespace CraftNative.Core.Models
{
    // PDF files to print before cutting (print to cut): the canvas's work area at its real size.
    public class PDFManager
    {
        // PDF points per engine unit (1/100 mm).
        const float PointsPerSC = 72f / 2540f;

        // Side of a print mark, and its distance from the area's edge, in the engine's unit (5 mm).
        const float PrintMarkSize = 500;

        static PDFManager instance;

        public static PDFManager Instance => instance ?? (instance = new PDFManager());

        PDFManager()
        {
        }

        // WorkImage: one page of every visible layer; AllLayer: each visible layer on its own page.
        public void SelectAndSaveFile(Manager manager, PDFExportMode mode)
        {
            // When print to cut is off, nothing happens: no dialog opens and no file is written.
            if (!CanvasAccessUtil.ActivatedPrintToCut) return;
            SelectAndSaveFile(FileStateManager.Instance.CurrentFileNameWithoutExtension, path => Write(manager, mode, path));
        }

        // `save` writes the PDF to the path the user chooses, offered as `fileName` (no extension); a waiting indicator shown before closes first.
        // True once it is written.
        public bool SelectAndSaveFile(string fileName, Func<string, ReturnValue> save)
        {
            CDI.Resolve<IIndicatorDialogService>().Dismiss();
            var path = Mvx.Resolve<IFileDialogService>().ShowSaveDialog(FileType.Pdf, fileName);
            // A null path means the user cancelled. It returns false without an error message.
            if (path == null) return false;
            var result = save(path);
            if (!result)
            {
                // A result that carries no code of its own is reported as E10034.
                CDI.Resolve<IMessageDialogService>().ShowError(result?.ErrorCode ?? ErrorCode.E10034);
            }
            return result;
        }

        public ReturnValue Write(Manager manager, PDFExportMode mode, string path)
        {
            var layers = manager.LayerManager.Layers.Where(l => l.Visible).ToList();
            // With no visible layer, AllLayer writes no page, while WorkImage writes one empty
            // page.
            var pages = mode == PDFExportMode.AllLayer ? layers.Select(l => new List<Layer> { l }) : new[] { layers };
            var area = manager.CanvasManager.Area;
            // The stroke width is in engine units, so after scaling it is 0.5 pt. That is 0.5 ×
            // 2540 / 72 ≈ 17.6 units.
            var options = new RenderOptions { StrokeWidth = 0.5f / PointsPerSC };
            try
            {
                using (var stream = File.Create(path))
                using (var document = SKDocument.CreatePdf(stream))
                {
                    foreach (var page in pages)
                    {
                        // The page is the area at real size. For example, an area 30480 units wide
                        // (304.8 mm) gives 30480 × 72 / 2540 = 864 pt.
                        var canvas = document.BeginPage((float)area.Width * PointsPerSC, (float)area.Height * PointsPerSC);
                        canvas.Scale(PointsPerSC);
                        // Translate comes after Scale, so its offset is in engine units and puts
                        // the area's top-left corner at the page origin. Swapping the two would
                        // shift the drawing by a scaled amount.
                        canvas.Translate(-(float)area.Left, -(float)area.Top);
                        foreach (var obj in page.SelectMany(l => l.Items.Items))
                        {
                            CanvasRenderer.DrawObject(canvas, obj, options);
                        }
                        if (manager.CanvasManager.AlignMarkActuallyVisible)
                        {
                            DrawPrintMarks(canvas, area.ToSK());
                        }
                        document.EndPage();
                    }
                    // Close finishes the PDF while the stream is still open. The stream is
                    // disposed after it.
                    document.Close();
                }
                return new ReturnValue(true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                // Only IO and access errors become E10034. Any other exception reaches the caller.
                return new ReturnValue(false, ErrorCode.E10034);
            }
        }

        // Squares at three corners, for the machine to find the printed sheet.
        static void DrawPrintMarks(SKCanvas canvas, SKRect area)
        {
            using (var paint = new SKPaint { Color = SKColors.Black })
            {
                // The marks go top-left, top-right and bottom-left. Each sits one mark size (500)
                // in from both edges, which is why the right and bottom ones start at 2 × 500 from
                // the edge.
                canvas.DrawRect(SKRect.Create(area.Left + PrintMarkSize, area.Top + PrintMarkSize, PrintMarkSize, PrintMarkSize), paint);
                canvas.DrawRect(SKRect.Create(area.Right - 2 * PrintMarkSize, area.Top + PrintMarkSize, PrintMarkSize, PrintMarkSize), paint);
                canvas.DrawRect(SKRect.Create(area.Left + PrintMarkSize, area.Bottom - 2 * PrintMarkSize, PrintMarkSize, PrintMarkSize), paint);
            }
        }
    }
}
