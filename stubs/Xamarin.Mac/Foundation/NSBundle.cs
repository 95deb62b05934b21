// Stand-in for Foundation's NSBundle, NSProcessInfo and NSUserDefaults (macOS host): the program's folder, this machine's OS and in-memory defaults.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace Foundation
{
    public class NSBundle : NSObject
    {
        public static NSBundle MainBundle { get; } = new NSBundle();
        /// <summary>
        /// This is the entry assembly's name, not the CFBundleIdentifier that Foundation reads from
        /// the app's Info.plist.
        /// </summary>
        public string BundleIdentifier => (Assembly.GetEntryAssembly() ?? typeof(NSBundle).Assembly).GetName().Name;
        public string ResourcePath => AppContext.BaseDirectory;

        public string PathForResource(string name, string ofType)
        {
            var path = Path.Combine(ResourcePath, string.IsNullOrEmpty(ofType) ? name : name + "." + ofType.TrimStart('.'));
            return File.Exists(path) || Directory.Exists(path) ? path : null;
        }
    }

    public struct NSOperatingSystemVersion
    {
        public NSOperatingSystemVersion(nint major, nint minor, nint patchVersion)
        {
            Major = major;
            Minor = minor;
            PatchVersion = patchVersion;
        }

        public nint Major { get; set; }
        public nint Minor { get; set; }
        public nint PatchVersion { get; set; }
    }

    public class NSProcessInfo : NSObject
    {
        public static NSProcessInfo ProcessInfo { get; } = new NSProcessInfo();

        // The version of the system this program runs on.
        public NSOperatingSystemVersion OperatingSystemVersion
        {
            get
            {
                var version = Environment.OSVersion.Version;
                return new NSOperatingSystemVersion(version.Major, Math.Max(version.Minor, 0), Math.Max(version.Build, 0));
            }
        }

        public bool IsOperatingSystemAtLeastVersion(NSOperatingSystemVersion version)
        {
            var current = OperatingSystemVersion;
            return current.Major != version.Major ? current.Major > version.Major
                : current.Minor != version.Minor ? current.Minor > version.Minor : current.PatchVersion >= version.PatchVersion;
        }
    }

    public class NSUserDefaults : NSObject
    {
        /// <summary>
        /// Values live in memory for this process only, whereas Foundation's defaults persist
        /// across launches.
        /// </summary>
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public static NSUserDefaults StandardUserDefaults { get; } = new NSUserDefaults();
        public void SetBool(bool value, string defaultName) => values[defaultName] = value;
        public void SetInt(nint value, string defaultName) => values[defaultName] = value;
        public bool BoolForKey(string defaultName) => values.TryGetValue(defaultName, out var value) && value is bool b && b;
        public nint IntForKey(string defaultName) => values.TryGetValue(defaultName, out var value) && value is nint n ? n : 0;
    }
}
