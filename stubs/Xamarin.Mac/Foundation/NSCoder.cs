// Stand-in for Foundation's NSCoder and keyed archiving (macOS host): INSCoding objects written to and read back from NSData.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using ObjCRuntime;

namespace Foundation
{
    public interface INSCoding
    {
        void EncodeTo(NSCoder encoder);
    }

    public class NSCoder : NSObject
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();
        public void Encode(int val, string key) => Values[key] = val.ToString(CultureInfo.InvariantCulture);
        public int DecodeInt(string key) => Values.TryGetValue(key, out var value) ? int.Parse(value, CultureInfo.InvariantCulture) : 0;
    }

    public class NSKeyedArchiver : NSCoder
    {
        // The archive is the registered class name, then one "key=value" line per encoded value.
        public static NSData ArchivedDataWithRootObject(NSObject root)
        {
            var coder = new NSKeyedArchiver();
            (root as INSCoding ?? throw new ArgumentException($"{root.GetType().Name} does not implement INSCoding")).EncodeTo(coder);
            // This text form differs from Foundation's keyed archives, which are binary property
            // lists, so neither can read data archived by the other.
            var text = Registrar.RegisteredName(root.GetType()) + "\n" + string.Join("\n", coder.Values.Select(p => p.Key + "=" + p.Value));
            return new NSData(Encoding.UTF8.GetBytes(text));
        }
    }

    public class NSKeyedUnarchiver : NSCoder
    {
        public static NSObject UnarchiveObject(NSData data)
        {
            var lines = Encoding.UTF8.GetString(data.ToArray()).Split('\n');
            var type = Registrar.FindType(lines[0]) ?? throw new InvalidOperationException($"no class {lines[0]} to unarchive");
            var coder = new NSKeyedUnarchiver();
            foreach (var line in lines.Skip(1).Where(l => l.Contains('=')))
            {
                coder.Values[line.Substring(0, line.IndexOf('='))] = line.Substring(line.IndexOf('=') + 1);
            }
            return (NSObject)Activator.CreateInstance(type, coder);
        }
    }
}
