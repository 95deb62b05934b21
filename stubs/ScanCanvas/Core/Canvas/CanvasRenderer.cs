// Stand-in for the maker's drawing engine ScanCanvas: drawing the mat, the objects and the selection onto an SKCanvas.
using System;
using System.Linq;
using ScanCanvas.Figure.LineProperty;
using ScanCanvas.Geometry;
using SkiaSharp;

namespace ScanCanvas.Canvas
{
    public class RenderOptions
    {
        // Line width in engine units.
        public float StrokeWidth { get; set; } = 20;
        public bool HideImage { get; set; }
        public bool Mono { get; set; }
    }

    public static class CanvasRenderer
    {
        const uint DrawLineColor = 0xFF0060FF, SelectionColor = 0xFF2080FF;

        public static void Draw(Manager manager, SKCanvas canvas)
        {
            var cm = manager.CanvasManager;
            var px = (float)(1 / cm.Scale);
            canvas.Clear(new SKColor(0xFFE6E6E6));
            canvas.Save();
            canvas.Scale((float)cm.Scale);
            canvas.Translate(-(float)cm.Origin.X, -(float)cm.Origin.Y);
            DrawMat(canvas, cm, px);
            DrawObjects(canvas, manager, new RenderOptions { StrokeWidth = px });
            DrawSelection(canvas, manager, px);
            manager.ElementManager.DrawPoints(canvas, px);
            manager.ToolManager.CurrentTool.DrawPreview(canvas, px);
            canvas.Restore();
            if (cm.RulerVisible) DrawRuler(canvas, cm);
        }

        // Bands along the top and left edges, the left one turned: a tick each step of the ruler unit, its value at every tenth.
        static void DrawRuler(SKCanvas canvas, CanvasManager cm)
        {
            const float band = 16;
            var unit = UnitConversion.ToSC(1, cm.RulerUnit);
            var step = unit / 10;
            while (step * cm.Scale < 5) step *= 10;
            using (var paint = new SKPaint { IsAntialias = true, TextSize = 9 })
            {
                foreach (var left in new[] { false, true })
                {
                    var origin = left ? cm.Origin.Y : cm.Origin.X;
                    var length = left ? cm.ViewSize.Height : cm.ViewSize.Width;
                    var turn = new SKMatrix(0, -1, band, 1, 0, 0, 0, 0, 1);
                    canvas.Save();
                    if (left) canvas.Concat(ref turn);
                    paint.Color = new SKColor(0xFFF4F4F4);
                    canvas.DrawRect(0, 0, length, band, paint);
                    paint.Color = new SKColor(0xFF606060);
                    for (var n = Math.Ceiling(origin / step); (n * step - origin) * cm.Scale < length; n++)
                    {
                        var x = (float)((n * step - origin) * cm.Scale);
                        var tick = n % 10 == 0 ? band : n % 5 == 0 ? band / 2 : band / 4;
                        canvas.DrawLine(x, left ? 0 : band - tick, x, left ? tick : band, paint);
                        if (n % 10 == 0) canvas.DrawText((n * step / unit).ToString("0.##;-0.##;0"), x + 2, 9, paint);
                    }
                    canvas.Restore();
                }
            }
        }

        public static void DrawMat(SKCanvas canvas, CanvasManager cm, float px)
        {
            var area = cm.Area.ToSK();
            using (var paint = new SKPaint { IsAntialias = true })
            {
                if (cm.MatVisible)
                {
                    paint.Color = new SKColor(0xFFBFD8CF);
                    canvas.DrawRect(Inflate(area, 1270), paint);
                }
                paint.Color = SKColors.White;
                canvas.DrawRect(area, paint);
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = px;
                if (cm.GridVisible && cm.GridPitch / px >= 4)
                {
                    paint.Color = new SKColor(0xFFD0E4F5);
                    for (var x = area.Left + (float)cm.GridPitch; x < area.Right; x += (float)cm.GridPitch) canvas.DrawLine(x, area.Top, x, area.Bottom, paint);
                    for (var y = area.Top + (float)cm.GridPitch; y < area.Bottom; y += (float)cm.GridPitch) canvas.DrawLine(area.Left, y, area.Right, y, paint);
                }
                paint.Color = new SKColor(0xFF808080);
                canvas.DrawRect(area, paint);
            }
        }

        public static void DrawObjects(SKCanvas canvas, Manager manager, RenderOptions options)
        {
            foreach (var layer in manager.LayerManager.Layers.Where(l => l.Visible))
            {
                foreach (var obj in layer.Items.Items) DrawObject(canvas, obj, options);
            }
        }

        public static void DrawObject(SKCanvas canvas, IScanCanvasObject obj, RenderOptions options)
        {
            if (!obj.Visible) return;
            var group = obj.AsGroup();
            if (group != null)
            {
                foreach (var item in group.Items.Items) DrawObject(canvas, item, options);
                return;
            }
            var freeForm = obj.AsFreeForm();
            var figure = freeForm.Figure;
            if (figure.IsImage)
            {
                if (options.HideImage || figure.Bitmap == null) return;
                canvas.Save();
                var matrix = figure.ImageMatrix;
                canvas.Concat(ref matrix);
                using (var paint = new SKPaint { FilterQuality = SKFilterQuality.Medium })
                {
                    canvas.DrawBitmap(figure.Bitmap, 0, 0, paint);
                }
                canvas.Restore();
                return;
            }
            using (var paint = new SKPaint { IsAntialias = true })
            {
                var fill = freeForm.IsRhinestone && freeForm.FillColor == 0 ? 0xFFC8C8C8 : freeForm.FillColor;
                if ((fill >> 24) != 0)
                {
                    paint.Color = options.Mono ? Gray(fill) : new SKColor(fill);
                    canvas.DrawPath(figure.Path, paint);
                }
                var stroke = freeForm.LineProp.CutDraw == CutDrawType.DRAW ? DrawLineColor : freeForm.StrokeColor;
                if ((stroke >> 24) == 0) return;
                paint.Style = SKPaintStyle.Stroke;
                paint.StrokeWidth = options.StrokeWidth;
                paint.Color = options.Mono ? Gray(stroke) : new SKColor(stroke);
                if (freeForm.LineProp.CutDraw == CutDrawType.PERFORATION || freeForm.IsGuideLine)
                {
                    paint.PathEffect = SKPathEffect.CreateDash(new[] { options.StrokeWidth * 6, options.StrokeWidth * 3 }, 0);
                }
                canvas.DrawPath(figure.Path, paint);
            }
        }

        static void DrawSelection(SKCanvas canvas, Manager manager, float px)
        {
            var selection = manager.SelectionImpl;
            if (!selection.HasSelection || manager.ElementManager.IsActive()) return;
            using (var paint = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = px, Color = new SKColor(SelectionColor) })
            {
                paint.PathEffect = SKPathEffect.CreateDash(new[] { 4 * px, 3 * px }, 0);
                foreach (var obj in selection.SelectedItems) canvas.DrawRect(obj.Bounds.ToSK(), paint);
                paint.PathEffect = null;
                var bounds = selection.Bounds.ToSK();
                canvas.DrawRect(bounds, paint);
                var half = (float)(manager.SelectorSize * Global.DeviceParameter.ScreenDpi) * px / 2;
                foreach (var x in new[] { bounds.Left, bounds.MidX, bounds.Right })
                {
                    foreach (var y in new[] { bounds.Top, bounds.MidY, bounds.Bottom })
                    {
                        if (x == bounds.MidX && y == bounds.MidY) continue;
                        canvas.DrawRect(new SKRect(x - half, y - half, x + half, y + half), paint);
                    }
                }
            }
        }

        static SKRect Inflate(SKRect r, float amount) => new SKRect(r.Left - amount, r.Top - amount, r.Right + amount, r.Bottom + amount);

        static SKColor Gray(uint argb)
        {
            var c = new SKColor(argb);
            var v = (byte)(0.3 * c.Red + 0.59 * c.Green + 0.11 * c.Blue);
            return new SKColor(v, v, v, c.Alpha);
        }
    }
}
