namespace CraftNative.Core.Models
{
    // Scan data as the machine sends it: a base64 image (an optional data-URL header allowed), its DPI, size and offset in points.
    public class ScanDataXml
    {
        public string ScanData { get; set; }

        public int Dpi { get; set; }

        public int Width { get; set; }

        public int Height { get; set; }

        public int OffsetX { get; set; }

        public int OffsetY { get; set; }
    }
}
