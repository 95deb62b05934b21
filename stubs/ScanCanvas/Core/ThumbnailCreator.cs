// Stand-in for the maker's drawing engine ScanCanvas: PNG thumbnails of the canvas.
using System;
using System.Collections.Generic;
using System.Linq;
using ScanCanvas.Canvas;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas
{
    public class ThumbnailSetting
    {
        public enum ThumbnailArea
        {
            // the mat area
            Main,
            // ThumbnailRect only
            Only,
        }

        public ThumbnailArea Area { get; set; }
        public Rect ThumbnailRect { get; set; }
        public int MaxSize { get; set; }
        public int MaxWidth { get; set; }
        public int MaxHeight { get; set; }
        public bool MatVisible { get; set; }
        public bool AlignMarkVisible { get; set; }
        public uint BackColor { get; set; } = 0xFFFFFFFF;
        public uint BorderColor { get; set; }
        public bool HideImage { get; set; }
        public bool MonoImage { get; set; }
        // Line width in pixels of the thumbnail.
        public double StrokeThickness { get; set; } = 1;
        // Undo the changes made since the last step once the thumbnail is drawn.
        public bool NeedCancelHistory { get; set; }
    }

    public class ThumbnailCreator
    {
        readonly Manager manager;

        internal ThumbnailCreator(Manager manager)
        {
            this.manager = manager;
        }

        // A base64 PNG of the canvas as the setting says.
        public string CreateFCMXThumbnail(ThumbnailSetting setting)
        {
            var rect = setting.Area == ThumbnailSetting.ThumbnailArea.Only ? setting.ThumbnailRect : manager.CanvasManager.Area;
            var maxW = setting.MaxWidth > 0 ? setting.MaxWidth : setting.MaxSize > 0 ? setting.MaxSize : 256;
            var maxH = setting.MaxHeight > 0 ? setting.MaxHeight : setting.MaxSize > 0 ? setting.MaxSize : 256;
            var png = Render(rect, maxW, maxH, setting, canvas =>
            {
                var options = new RenderOptions { HideImage = setting.HideImage, Mono = setting.MonoImage };
                options.StrokeWidth = (float)(setting.StrokeThickness / canvas.TotalMatrix.ScaleX);
                if (setting.MatVisible) CanvasRenderer.DrawMat(canvas, manager.CanvasManager, options.StrokeWidth);
                CanvasRenderer.DrawObjects(canvas, manager, options);
            });
            if (setting.NeedCancelHistory) manager.HistoryManager.Cancel();
            return Convert.ToBase64String(png);
        }

        // A PNG of the given free-forms, as the machine's tiling setting shows them.
        public byte[] CreateTilingThumbnail(List<IFreeForm> freeForms)
        {
            var forms = freeForms ?? manager.GetAllObjects<IFreeForm>().ToList();
            var rect = forms.Aggregate(new Rect(), (r, f) => Rect.Union(r, f.Bounds));
            if (rect.IsEmpty) rect = manager.CanvasManager.Area;
            return Render(rect, 240, 240, new ThumbnailSetting(), canvas =>
            {
                var options = new RenderOptions { StrokeWidth = 1 / canvas.TotalMatrix.ScaleX, HideImage = true, Mono = true };
                foreach (var form in forms) CanvasRenderer.DrawObject(canvas, form, options);
            });
        }

        static byte[] Render(Rect rect, int maxWidth, int maxHeight, ThumbnailSetting setting, Action<SKCanvas> draw)
        {
            var w = Math.Max(rect.Width, 1);
            var h = Math.Max(rect.Height, 1);
            var scale = Math.Min(maxWidth / w, maxHeight / h);
            using (var bitmap = new SKBitmap(Math.Max(1, (int)Math.Round(w * scale)), Math.Max(1, (int)Math.Round(h * scale))))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(new SKColor(setting.BackColor));
                canvas.Save();
                canvas.Scale((float)scale);
                canvas.Translate(-(float)rect.Left, -(float)rect.Top);
                draw(canvas);
                canvas.Restore();
                if ((setting.BorderColor >> 24) != 0)
                {
                    using (var paint = new SKPaint { Style = SKPaintStyle.Stroke, Color = new SKColor(setting.BorderColor) })
                    {
                        canvas.DrawRect(0, 0, bitmap.Width - 1, bitmap.Height - 1, paint);
                    }
                }
                using (var data = bitmap.Encode(SKEncodedImageFormat.Png, 100))
                {
                    return data.ToArray();
                }
            }
        }
    }
}
