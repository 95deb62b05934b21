using System.IO;
using AppKit;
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
            panel.Title = title ?? "";
            return Run(panel, initialFolder);
        }

        static string Run(NSSavePanel panel, string folder)
        {
            if (!string.IsNullOrEmpty(folder) && Directory.Exists(folder))
            {
                panel.DirectoryUrl = NSUrl.FromFilename(folder);
            }
            return panel.RunModal() == (nint)(long)NSModalResponse.OK ? panel.Url?.Path : null;
        }
    }
}
