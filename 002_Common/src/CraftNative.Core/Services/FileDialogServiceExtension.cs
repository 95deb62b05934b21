using System.IO;
using System.Linq;
using CraftNative.Core.Models;

namespace CraftNative.Core.Services
{
    public static class FileDialogServiceExtension
    {
        // The file name extensions, with their dot; a saved file takes the first.
        public static string[] GetExtensions(this FileType type)
        {
            return type == FileType.Jpeg ? new[] { ".jpg", ".jpeg" } : new[] { "." + type.ToString().ToLowerInvariant() };
        }

        // The file chosen to open, or null.
        public static string ShowOpenDialog(this IFileDialogService service, params FileType[] types)
        {
            return service.ShowFileDialog(new SelectableFile(SelectableFileSetMode.Open, types.ToList()));
        }

        // The path chosen to save to, ending in the type's extension, or null.
        public static string ShowSaveDialog(this IFileDialogService service, FileType type, string fileName)
        {
            var extensions = type.GetExtensions();
            var path = service.ShowFileDialog(new SelectableFile(SelectableFileSetMode.Save, new[] { type }.ToList()), fileName + extensions[0]);
            if (path == null || extensions.Contains(Path.GetExtension(path).ToLowerInvariant()))
            {
                return path;
            }
            return path + extensions[0];
        }
    }
}
