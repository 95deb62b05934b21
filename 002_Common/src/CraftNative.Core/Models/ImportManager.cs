using System;
using System.IO;
using System.Xml;
using CraftNative.Core.Services;
using MvvmCross.Platform;
using ScanCanvas;
using ScanCanvas.Figure.Svg;
using ScanCanvas.Geometry;

namespace CraftNative.Core.Models
{
    // Files put onto the canvas: an SVG document's shapes, or an image.
    public class ImportManager
    {
        // Resolution an imported image is sized by.
        const double ImageDpi = 96;

        static ImportManager instance;

        public static ImportManager Instance => instance ?? (instance = new ImportManager());

        ImportManager()
        {
        }

        public void SelectAndLoadFile(Manager manager)
        {
            var path = Mvx.Resolve<IFileDialogService>().ShowOpenDialog(FileType.Svg, FileType.Png, FileType.Jpeg, FileType.Bmp);
            if (path != null && !LoadFile(manager, path))
            {
                CDI.Resolve<IMessageDialogService>().ShowError(ErrorCode.E11008);
            }
        }

        // False when the file cannot be read or holds nothing to place.
        public bool LoadFile(Manager manager, string path)
        {
            try
            {
                manager.ClearSelection();
                if (Path.GetExtension(path).ToLowerInvariant() == FileType.Svg.GetExtensions()[0])
                {
                    return LoadSvg(manager, File.ReadAllText(path));
                }
                manager.SCObjectImpl.AddImage(File.ReadAllBytes(path), new Dpi(ImageDpi, ImageDpi));
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is XmlException)
            {
                return false;
            }
        }

        // The document's shapes, selected on the canvas; false when it has none.
        public bool LoadSvg(Manager manager, string xml)
        {
            var forms = SvgParser.ParseXml(xml).CreateFreeForms();
            if (forms.Count == 0) return false;
            manager.SCObjectImpl.AddFreeFormToCanvas(forms.ToArray(), null, true);
            return true;
        }
    }
}
