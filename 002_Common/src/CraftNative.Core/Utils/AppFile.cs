using System;
using System.IO;

namespace CraftNative.Core.Utils
{
    // The server's answer about the latest application: its version and the address of its installer.
    public class AppFile
    {
        public string version { get; set; }

        public string href { get; set; }

        public string GetInstallerFileName()
        {
            return Path.GetFileName(new Uri(href).AbsolutePath);
        }
    }
}
