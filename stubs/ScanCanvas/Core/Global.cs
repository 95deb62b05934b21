// Stand-in for the maker's drawing engine ScanCanvas: engine-wide settings the host hands over at start.
using System;
using System.Threading;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;
using ScanCanvas.Text;

namespace ScanCanvas
{
    public static class Global
    {
        public static NativeOperator NativeOperator { get; private set; } = new NativeOperator();
        public static DeviceDependentParameter DeviceParameter { get; private set; } = new DeviceDependentParameter();
        public static InputDevices.InputDevices InputDevices { get; private set; } = new InputDevices.InputDevices();
        public static FontCompatibilityConverter FontCompatibilityConverter { get; private set; }
        public static FontCompatibilityConverter SvgFontCompatibilityConverter { get; private set; }
        public static SvgImportConfig SvgImportConfig { get; private set; } = new SvgImportConfig();
        public static string MacDefaultFontName { get; set; } = "Helvetica";

        public static void Init(
            NativeOperator nativeOperator,
            DeviceDependentParameter deviceParameter,
            InputDevices.InputDevices inputDevices,
            FontCompatibilityConverter fontCompatibilityConverter = null,
            FontCompatibilityConverter svgFontCompatibilityConverter = null,
            SvgImportConfig svgImportConfig = null)
        {
            NativeOperator = nativeOperator;
            DeviceParameter = deviceParameter;
            InputDevices = inputDevices;
            FontCompatibilityConverter = fontCompatibilityConverter;
            SvgFontCompatibilityConverter = svgFontCompatibilityConverter;
            SvgImportConfig = svgImportConfig ?? new SvgImportConfig();
        }
    }

    // The engine's clipboard, shared by every canvas of the process.
    public class NativeOperator
    {
        public string ClipboardData { get; set; }
    }

    // The platform services a canvas is created with; the engine needs none beyond SkiaSharp here.
    public class DependencyInjectionService
    {
    }

    // Runs work on the thread the canvas was created on.
    public class UIContext
    {
        readonly SynchronizationContext context = SynchronizationContext.Current;

        public void BeginInvoke(Action action)
        {
            if (context == null)
            {
                action();
            }
            else
            {
                context.Post(_ => action(), null);
            }
        }
    }
}
