using System;
using System.Reflection;

namespace CraftNative.Core.Utils
{
    public static class VersionUtil
    {
        public static Version CurrentVersion => (Assembly.GetEntryAssembly() ?? typeof(VersionUtil).Assembly).GetName().Version;

        // Whether the given version (the server's latest) is newer than the one running.
        public static bool IsNewerUpdaterAvailable(string version)
        {
            return Version.TryParse(version, out var latest) && latest > CurrentVersion;
        }
    }
}
