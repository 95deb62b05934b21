// Stand-in for the maker's BXL.FileIO: asynchronous file and folder helpers.
using System.IO;
using System.Threading.Tasks;

namespace BXL
{
    public static class FileIO
    {
        public static Task<bool> FileExistsAsync(string path)
        {
            return Task.Run(() => File.Exists(path));
        }

        public static Task<bool> FolderExistsAsync(string path)
        {
            return Task.Run(() => Directory.Exists(path));
        }

        public static Task CreateFolderAsync(string path)
        {
            return Task.Run(() => Directory.CreateDirectory(path));
        }
    }
}
