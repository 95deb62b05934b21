// Stand-in for Foundation's NSData (macOS host): bytes from streams, files and base64, saved to files.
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

    [Flags]
    public enum NSDataBase64EncodingOptions : ulong
    {
        None = 0,
        SixtyFourCharacterLineLength = 1,
        SeventySixCharacterLineLength = 2,
        EndLineWithCarriageReturn = 16,
        EndLineWithLineFeed = 32,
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
                ? new string(base64String.Where(c => char.IsLetterOrDigit(c) && c < 128 || c == '+' || c == '/' || c == '=').ToArray())
                : base64String))
        {
        }

        public nuint Length => (nuint)bytes.Length;

        public static NSData FromArray(byte[] buffer) => new NSData(buffer.ToArray());

        public static NSData FromFile(string path) => File.Exists(path) ? new NSData(File.ReadAllBytes(path)) : null;

        public static NSData FromStream(Stream stream)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                return new NSData(copy.ToArray());
            }
        }

        public byte[] ToArray() => bytes.ToArray();

        public Stream AsStream() => new MemoryStream(bytes, false);

        public bool Save(string file, bool auxiliaryFile)
        {
            try
            {
                var target = auxiliaryFile ? file + ".tmp" : file;
                File.WriteAllBytes(target, bytes);
                if (auxiliaryFile)
                {
                    File.Move(target, file, true);
                }
                return true;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }

        public string GetBase64EncodedString(NSDataBase64EncodingOptions options)
        {
            var text = Convert.ToBase64String(bytes);
            var width = options.HasFlag(NSDataBase64EncodingOptions.SixtyFourCharacterLineLength) ? 64
                : options.HasFlag(NSDataBase64EncodingOptions.SeventySixCharacterLineLength) ? 76 : 0;
            if (width == 0)
            {
                return text;
            }
            var end = options.HasFlag(NSDataBase64EncodingOptions.EndLineWithCarriageReturn) ? "\r" : "";
            end += options.HasFlag(NSDataBase64EncodingOptions.EndLineWithLineFeed) || end == "" ? "\n" : "";
            return string.Join(end, Enumerable.Range(0, (text.Length + width - 1) / width).Select(i => text.Substring(i * width, Math.Min(width, text.Length - i * width))));
        }
    }
}
