using System;
using System.IO;

namespace CraftNative.Core.Services
{
    // The shape contents shipped beside the program: Contents/<category>/<file>.
    public static class ContentsLoader
    {
        static string ContentsFolder => Path.Combine(AppContext.BaseDirectory, "Contents");

        // The SVG text of a content file, or null when it is not there.
        public static string GetContentSvgData(string category, string fileName)
        {
            var path = Path.Combine(ContentsFolder, category, fileName);
            return File.Exists(path) ? File.ReadAllText(path) : null;
        }
    }
}
