// Stand-in for the maker's drawing engine ScanCanvas: the mat, grid, ruler and zoom of a canvas.
using System;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Messages;
using ScanCanvas.Structures;
using SkiaSharp;

namespace ScanCanvas.Canvas
{
    // The view a canvas is drawn in; the host's view calls Manager.Draw when it draws
    // and hands its mouse and key events to Manager.ToolManager.
    public interface ICanvasCreator
    {
        void Attach(Manager manager);
        SKSize ViewSize { get; }
        void Invalidate();
    }

    public class SizeInfo
    {
        public SCSize AllSizeSC { get; internal set; }
    }

    public class CanvasBack
    {
        public SizeInfo CurrentSizeInfo { get; } = new SizeInfo();
    }

    public class CanvasManager
    {
        const double MinZoom = 5, MaxZoom = 6400;
        readonly Manager manager;
        readonly ICanvasCreator creator;
        bool matVisible = true, rulerVisible = true, gridVisible = true, gridSnap, alignMarkVisible;
        double gridPitch = 1000;
        Unit rulerUnit = Unit.MM;

        internal CanvasManager(Manager manager, ICanvasCreator creator, double width, double height)
        {
            this.manager = manager;
            this.creator = creator;
            Type = CanvasMatType.Free;
            CanvasBack.CurrentSizeInfo.AllSizeSC = new SCSize(width, height);
        }

        public CanvasMatType Type { get; private set; }
        public CanvasBack CanvasBack { get; } = new CanvasBack();
        public Rect Area => new Rect(0, 0, CanvasBack.CurrentSizeInfo.AllSizeSC.W, CanvasBack.CurrentSizeInfo.AllSizeSC.H);

        // Host object of the scrolling view, set by the host.
        public object ScrollView { get; set; }

        public bool IsShown { get; private set; }
        public bool MatVisible { get => matVisible; set => Set(ref matVisible, value); }
        public bool RulerVisible { get => rulerVisible; set => Set(ref rulerVisible, value); }
        public bool GridVisible { get => gridVisible; set => Set(ref gridVisible, value); }
        public bool GridSnap { get => gridSnap; set => Set(ref gridSnap, value); }
        // Grid pitch in the engine's unit.
        public double GridPitch { get => gridPitch; set => Set(ref gridPitch, Math.Max(1, value)); }
        public Unit RulerUnit { get => rulerUnit; set => Set(ref rulerUnit, value); }
        public bool AlignMarkVisible { get => alignMarkVisible; set => Set(ref alignMarkVisible, value); }
        public bool AlignMarkActuallyVisible => AlignMarkVisible && IsPrintMatType(Type);

        // Zoom in percent: 100 shows the canvas at its real size on the screen.
        public double Zoom { get; private set; } = 100;
        // Screen pixels per engine unit.
        public double Scale => Zoom / 100 * Global.DeviceParameter.ScreenDpi / UnitConversion.SCPerInch;
        // The canvas point at the top-left corner of the view.
        public Point Origin { get; private set; } = new Point(-500, -500);
        public SKSize ViewSize => creator?.ViewSize ?? new SKSize(800, 600);

        public void Show()
        {
            IsShown = true;
            manager.Invalidate();
        }

        public void Hide()
        {
            IsShown = false;
        }

        // Width and height (engine unit) count for the sizes a user sets: roll feeder and free size.
        public void SetCanvasType(CanvasMatType type, double? width = null, double? height = null)
        {
            var size = DefaultSize(type);
            if (IsFreeSizeType(type))
            {
                size = new SCSize(width ?? size.W, height ?? size.H);
            }
            Type = type;
            CanvasBack.CurrentSizeInfo.AllSizeSC = size;
            Changed();
        }

        public static SCSize DefaultSize(CanvasMatType type)
        {
            var name = type.ToString();
            SCSize size;
            if (name.StartsWith("Inch24")) size = new SCSize(30480, 60960);
            else if (name.StartsWith("A4")) size = new SCSize(21000, 29700);
            else if (name.StartsWith("Letter")) size = new SCSize(21590, 27940);
            else if (name.StartsWith("ImpCard")) size = new SCSize(10000, 14800);
            else if (name.StartsWith("A3")) size = new SCSize(29700, 42000);
            else if (name.StartsWith("Ledger")) size = new SCSize(27940, 43180);
            else if (name.StartsWith("RollFeeder")) size = new SCSize(30480, 91440);
            else if (type == CanvasMatType.Free || type == CanvasMatType.LargeTiling) size = new SCSize(63500, 63500);
            else size = new SCSize(30480, 30480);
            return name.EndsWith("_Landscape") ? new SCSize(size.H, size.W) : size;
        }

        public static bool IsFreeSizeType(CanvasMatType type)
        {
            return type == CanvasMatType.Free || type == CanvasMatType.LargeTiling
                || type == CanvasMatType.RollFeeder_Portrait || type == CanvasMatType.RollFeeder_Landscape;
        }

        public static bool IsPrintMatType(CanvasMatType type)
        {
            var name = type.ToString();
            return name.StartsWith("A4") || name.StartsWith("Letter") || name.StartsWith("ImpCard") || name.StartsWith("A3") || name.StartsWith("Ledger");
        }

        public Point ViewToCanvas(double x, double y) => new Point(x / Scale + Origin.X, y / Scale + Origin.Y);

        public Point CanvasToView(Point p) => new Point((p.X - Origin.X) * Scale, (p.Y - Origin.Y) * Scale);

        public Point SnapToGrid(Point p)
        {
            return new Point(Math.Round(p.X / GridPitch) * GridPitch, Math.Round(p.Y / GridPitch) * GridPitch);
        }

        // Zooms keeping the canvas point under the view point (x, y) in place; the view centre when none is given.
        public void ZoomTo(double percent, double? x = null, double? y = null)
        {
            var vx = x ?? ViewSize.Width / 2;
            var vy = y ?? ViewSize.Height / 2;
            var fixedPoint = ViewToCanvas(vx, vy);
            Zoom = Math.Max(MinZoom, Math.Min(MaxZoom, percent));
            Origin = new Point(fixedPoint.X - vx / Scale, fixedPoint.Y - vy / Scale);
            ZoomChanged();
        }

        public void ZoomIn(double? x = null, double? y = null) => ZoomTo(Zoom * 1.25, x, y);

        public void ZoomOut(double? x = null, double? y = null) => ZoomTo(Zoom / 1.25, x, y);

        public void ScrollBy(double dx, double dy)
        {
            Origin = new Point(Origin.X - dx / Scale, Origin.Y - dy / Scale);
            ZoomChanged();
        }

        public void FitToScreen() => FitRect(Area);

        public void FitToSelection()
        {
            if (manager.SelectionImpl.HasSelection) FitRect(manager.SelectionImpl.Bounds);
        }

        public void FitToAll()
        {
            var all = new Rect();
            foreach (var layer in manager.LayerManager.Layers)
            {
                foreach (var obj in layer.Items.Items) all = Rect.Union(all, obj.Bounds);
            }
            FitRect(all.IsEmpty ? Area : all);
        }

        // Shows the rectangle (engine unit) whole and centred, with a margin.
        public void FitRect(Rect rect)
        {
            var view = ViewSize;
            var margin = Math.Max(rect.Width, rect.Height) * 0.05 + 1;
            var r = Rect.Inflate(rect, margin);
            var scale = Math.Min(view.Width / r.Width, view.Height / r.Height);
            Zoom = Math.Max(MinZoom, Math.Min(MaxZoom, scale * 100 * UnitConversion.SCPerInch / Global.DeviceParameter.ScreenDpi));
            Origin = new Point(r.Center.X - view.Width / 2 / Scale, r.Center.Y - view.Height / 2 / Scale);
            ZoomChanged();
        }

        internal void Restore(double zoom, Point origin)
        {
            Zoom = zoom;
            Origin = origin;
            ZoomChanged();
        }

        void ZoomChanged()
        {
            manager.MessageCenter.Send(new CanvasMessage_ZoomChanged());
            manager.Invalidate();
        }

        void Set<T>(ref T field, T value)
        {
            if (Equals(field, value)) return;
            field = value;
            Changed();
        }

        void Changed()
        {
            manager.MessageCenter.Send(new CanvasMessage_SettingChanged());
            manager.Invalidate();
        }
    }

    // Keeps the canvas's type, size, zoom and scroll while work changes them, and puts them back on dispose.
    public sealed class CanvasSettingOnZoom : IDisposable
    {
        readonly CanvasManager canvasManager;
        readonly CanvasMatType type;
        readonly SCSize size;
        readonly double zoom;
        readonly Point origin;

        public CanvasSettingOnZoom(CanvasManager canvasManager)
        {
            this.canvasManager = canvasManager;
            type = canvasManager.Type;
            size = canvasManager.CanvasBack.CurrentSizeInfo.AllSizeSC;
            zoom = canvasManager.Zoom;
            origin = canvasManager.Origin;
        }

        public void Dispose()
        {
            canvasManager.SetCanvasType(type, size.W, size.H);
            canvasManager.Restore(zoom, origin);
        }
    }
}
