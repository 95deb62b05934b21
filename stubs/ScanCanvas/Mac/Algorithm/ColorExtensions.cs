// Stand-in for the maker's drawing engine ScanCanvas (Mac part): the engine's ARGB colour values to and from NSColor.
using AppKit;
using SkiaSharp;

namespace ScanCanvas.Mac.Algorithm
{
    public static class ColorExtensions
    {
        public static NSColor ToNSColor(this long argb)
        {
            var color = new SKColor((uint)argb);
            return NSColor.FromRgba(color.Red, color.Green, color.Blue, color.Alpha);
        }

        public static long FromNSColor(this NSColor color)
        {
            return (uint)new SKColor(Byte(color.RedComponent), Byte(color.GreenComponent), Byte(color.BlueComponent), Byte(color.AlphaComponent));
        }

        static byte Byte(double component) => (byte)System.Math.Round(System.Math.Clamp(component, 0, 1) * 255);
    }
}
