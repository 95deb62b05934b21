/*
 * Wraps System.IO so core code can check, write and delete files. Failed writes come back as a
 * ReturnValue instead of an exception.
 */
using System;
using System.IO;
using CraftNative.Core.Models;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    public class FileService : IFileService
    {
        public bool ExistFile(string path) => File.Exists(path);

        // A file that cannot be written answers E10034.
        public ReturnValue WriteAllByte(string path, byte[] data)
        {
            // Only I/O, permission, bad-argument and unsupported-path exceptions become E10034;
            // any other exception still reaches the caller.
            try
            {
                File.WriteAllBytes(path, data);
                return new ReturnValue(true);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException || e is NotSupportedException)
            {
                return new ReturnValue(false, ErrorCode.E10034);
            }
        }

        public void DeleteFile(string path)
        {
            // A file that does not exist is skipped rather than treated as an error.
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }
    }
}
