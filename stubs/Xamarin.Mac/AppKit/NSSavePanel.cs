// Stand-in for AppKit's NSSavePanel and NSOpenPanel (macOS host): RunModal waits for the user's "choose <path>" or "cancel".
using System;
using System.IO;
using System.Linq;
using Foundation;
using Xamarin.Mac.Host;

namespace AppKit
{
    /// <summary>
    /// RunModal clears Url and prints a prompt, and Choose sets Url once a path passes its checks.
    /// The open panel also checks that the path exists and has an allowed type.
    /// </summary>
    public class NSSavePanel : NSPanel
    {
        public static NSSavePanel SavePanel => new NSSavePanel();
        public string[] AllowedFileTypes { get; set; }
        public NSUrl DirectoryUrl { get; set; }
        public string NameFieldStringValue { get; set; }
        public NSUrl Url { get; protected set; }
        public string Filename => Url?.Path;
        internal virtual string Kind => "save";

        // Runs a nested loop until the user chooses a path or cancels; the end of input cancels.
        public virtual nint RunModal()
        {
            Url = null;
            var directory = DirectoryUrl?.Path ?? Directory.GetCurrentDirectory();
            var types = AllowedFileTypes == null ? "" : $" [{string.Join(", ", AllowedFileTypes)}]";
            Title = string.IsNullOrEmpty(Title) ? Kind + " panel" : Title;
            var name = string.IsNullOrEmpty(NameFieldStringValue) ? "" : $" as {NameFieldStringValue}";
            Console.WriteLine($"{Kind} panel: {Title}{types} in {directory}{name}: choose <path> or cancel");
            return UserActions.RunPanel(this) ? (nint)(long)NSModalResponse.OK : (nint)(long)NSModalResponse.Cancel;
        }

        // The answer to "choose <path>": null when taken, else why not.
        internal virtual string Choose(string path)
        {
            path = Path.GetFullPath(path, DirectoryUrl?.Path ?? Directory.GetCurrentDirectory());
            if (AllowedFileTypes?.Length > 0 && !AllowedFileTypes.Any(t => path.EndsWith("." + t, StringComparison.OrdinalIgnoreCase)))
            {
                path += "." + AllowedFileTypes[0];
            }
            if (!Directory.Exists(Path.GetDirectoryName(path)))
            {
                return $"no such folder: {Path.GetDirectoryName(path)}";
            }
            Url = NSUrl.FromFilename(path);
            return null;
        }
    }

    public class NSOpenPanel : NSSavePanel
    {
        public static NSOpenPanel OpenPanel => new NSOpenPanel();
        public bool CanChooseFiles { get; set; } = true;
        public bool CanChooseDirectories { get; set; }
        /// <summary>
        /// Holds at most one URL, unlike AppKit, whose open panel can return several.
        /// </summary>
        public NSUrl[] Urls => Url == null ? new NSUrl[0] : new[] { Url };
        internal override string Kind => "open";

        internal override string Choose(string path)
        {
            path = Path.GetFullPath(path, DirectoryUrl?.Path ?? Directory.GetCurrentDirectory());
            if (!(CanChooseFiles && File.Exists(path)) && !(CanChooseDirectories && Directory.Exists(path)))
            {
                return $"no such {(CanChooseFiles ? "file" : "folder")}: {path}";
            }
            if (File.Exists(path) && AllowedFileTypes?.Length > 0 && !AllowedFileTypes.Any(t => path.EndsWith("." + t, StringComparison.OrdinalIgnoreCase)))
            {
                return $"not one of {string.Join(", ", AllowedFileTypes)}: {path}";
            }
            Url = NSUrl.FromFilename(path);
            return null;
        }
    }
}
