using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // The application's folders in the user's home (~/.craftnative, or the folder CRAFTNATIVE_HOME names),
    // its command line and culture, and what it opens with the system.
    public class ApplicationEnvironmentService : IApplicationEnvironmentService
    {
        const string HomeVariable = "CRAFTNATIVE_HOME";

        // A file the system asked the application to open before it finished launching.
        public static string CommandLineSecondValue { get; set; }

        public string GetApplicationSettingPath()
        {
            var home = Environment.GetEnvironmentVariable(HomeVariable);
            return string.IsNullOrEmpty(home)
                ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".craftnative")
                : home;
        }

        public string GetSettingFilePath() => Path.Combine(GetApplicationSettingPath(), "Settings");

        public string[] GetCommandLineArgs()
        {
            var args = Environment.GetCommandLineArgs();
            return string.IsNullOrEmpty(CommandLineSecondValue) ? args : new[] { args[0], CommandLineSecondValue };
        }

        public bool IsBetaVersion()
        {
            var version = Assembly.GetEntryAssembly()?.GetCustomAttribute<AssemblyInformationalVersionAttribute>()?.InformationalVersion ?? "";
            return version.Contains("beta", StringComparison.OrdinalIgnoreCase);
        }

        public void SetAppCultureInfo(CultureInfo culture)
        {
            CultureInfo.DefaultThreadCurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentUICulture = culture;
            CultureInfo.CurrentCulture = culture;
            CultureInfo.CurrentUICulture = culture;
        }

        public void ShowURL(string url) => Open(url);

        public void LaunchInstaller(string path) => Open(path);

        public void RemoveFileIfExists(string path)
        {
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        // Opens a web page or a file with the application the system has for it.
        static void Open(string target)
        {
            Process.Start(new ProcessStartInfo(target) { UseShellExecute = true });
        }
    }
}
