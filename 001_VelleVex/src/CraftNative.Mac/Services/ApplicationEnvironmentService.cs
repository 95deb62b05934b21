/*
 * Finds the application's settings folder, rewrites the command line when the system handed over a
 * file to open, reads the beta flag from the entry assembly's informational version, sets the
 * culture, and hands URLs and installer paths to NSWorkspace. GetSettingFilePath builds on
 * GetApplicationSettingPath, so CRAFTNATIVE_HOME moves the Settings folder too.
 */
using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using AppKit;
using CraftNative.Core.Services;
using Foundation;

namespace CraftNative.Mac.Services
{
    // The application's folders in the user's home (~/.craftnative, or the folder CRAFTNATIVE_HOME names),
    // its command line and culture; web pages and the installer open with the system.
    public class ApplicationEnvironmentService : IApplicationEnvironmentService
    {
        const string HomeVariable = "CRAFTNATIVE_HOME";

        // A file the system asked the application to open before it finished launching.
        public static string CommandLineSecondValue { get; set; }

        public string GetApplicationSettingPath()
        {
            // An unset or empty variable falls back to the profile folder.
            var home = Environment.GetEnvironmentVariable(HomeVariable);
            return string.IsNullOrEmpty(home)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".craftnative")
                : home;
        }

        public string GetSettingFilePath() => Path.Combine(GetApplicationSettingPath(), "Settings");

        public string[] GetCommandLineArgs()
        {
            var args = Environment.GetCommandLineArgs();
            // When a file is waiting, the result is just the program path and that file, and any
            // other arguments are dropped: {"app", "-x"} with "/a.fcm" gives {"app", "/a.fcm"}.
            return string.IsNullOrEmpty(CommandLineSecondValue) ? args : new[] { args[0], CommandLineSecondValue };
        }

        public bool IsBetaVersion()
        {
            // No entry assembly or no informational version gives "", which is never beta.
            var version = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";
            return version.Contains("beta", StringComparison.OrdinalIgnoreCase);
        }

        public void SetAppCultureInfo(CultureInfo culture)
        {
            // The defaults reach threads created later; the two current settings change only the
            // calling thread.
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        public void ShowURL(string url) => NSWorkspace.SharedWorkspace.OpenUrl(new NSUrl(url));

        /// <summary>
        /// FromFilename makes a file URL, so the workspace opens the installer with its default
        /// application.
        /// </summary>
        public void LaunchInstaller(string path) => NSWorkspace.SharedWorkspace.OpenUrl(NSUrl.FromFilename(path));

        public void RemoveFileIfExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
