// Stand-in for Foundation's NSData (macOS host): bytes from streams and base64, saved to files.
using System;
using System.IO;
using System.Linq;

namespace Foundation
{
    public enum NSDataBase64DecodingOptions : ulong
    {
        None = 0,
        IgnoreUnknownCharacters = 1,
    }

    public enum NSDataBase64EncodingOptions : ulong
    {
        None = 0,
    }

    public class NSData : NSObject
    {
        readonly byte[] bytes;

        internal NSData(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public NSData(string base64String, NSDataBase64DecodingOptions options)
            : this(Convert.FromBase64String(options == NSDataBase64DecodingOptions.IgnoreUnknownCharacters
                ? new string(base64String.Where(c => c < 128 && char.IsLetterOrDigit(c) || c == '+' || c == '/' || c == '=').ToArray()) : base64String))
        {
        }

        public static NSData FromStream(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return new NSData(copy.ToArray());
            }
        }

        public byte[] ToArray() => bytes.ToArray();
        public string GetBase64EncodedString(NSDataBase64EncodingOptions options) => Convert.ToBase64String(bytes);

        public bool Save(string file, bool auxiliaryFile)
        {
            try
            {
                File.WriteAllBytes(auxiliaryFile ? file + ".tmp" : file, bytes);
                if (auxiliaryFile)
                {
                    File.Move(file + ".tmp", file, true);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
