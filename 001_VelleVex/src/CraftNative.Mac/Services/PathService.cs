using System.IO;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // The images ship beside the program without their folders: an image is named by its file name.
    public class PathService : IPathService
    {
        public string GetImagePath(string name) => Path.GetFileName(name);
    }
}
