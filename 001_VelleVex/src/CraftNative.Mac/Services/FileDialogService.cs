/*
 * Runs NSOpenPanel and NSSavePanel modally through Run, which sets the starting folder and turns
 * the panel's response into a path. Folder browsing allows only directories; file dialogs take
 * their panel kind and allowed extensions from the SelectableFile.
 */
using System.IO;
using System.Linq;
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.Services;
using Foundation;

namespace CraftNative.Mac.Services
{
    // Open and save panels: the path the user chose, or null when the user cancels.
    public class FileDialogService : IFileDialogService
    {
        public string ShowFolderBrowserDialog(string initialFolder, string title)
        {
            var panel = NSOpenPanel.OpenPanel;
            panel.CanChooseFiles = false;
            panel.CanChooseDirectories = true;
            // A null title is shown as an empty one.
            panel.Title = title ?? "";
            return Run(panel, initialFolder);
        }

        public string ShowFileDialog(SelectableFile file, string defaultFileName = null)
        {
            // Open mode gets an open panel and every other mode a save panel.
            var panel = file.Mode == SelectableFileSetMode.Open ? NSOpenPanel.OpenPanel : NSSavePanel.SavePanel;
            // The panel wants bare extensions, so ".svg" becomes "svg"; a null type list leaves
            // every type allowed.
            panel.AllowedFileTypes = file.FileTypeList?.SelectMany(type => type.GetExtensions()).Select(extension => extension.TrimStart('.')).ToArray();
            panel.NameFieldStringValue = defaultFileName;
            return Run(panel, null);
        }

        static string Run(NSSavePanel panel, string folder)
        {
            // A missing or nonexistent folder leaves the panel at its own default location.
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                panel.DirectoryUrl = NSUrl.FromFilename(folder);
            }
            // Any response other than OK, or a panel without a URL, gives null.
            return panel.RunModal() == (nint)(long)NSModalResponse.OK ? panel.Url?.Path : null;
        }
    }
}
