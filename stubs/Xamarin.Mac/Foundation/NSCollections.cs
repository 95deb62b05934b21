// Stand-in for Foundation's collections (macOS host): NSArray, NSSet, NSIndexSet, NSIndexPath, NSDictionary and NSRange.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Foundation
{
    public struct NSRange
    {
        public NSRange(nint start, nint len)
        {
            Location = start;
            Length = len;
        }

        public nint Location { get; set; }
        public nint Length { get; set; }
    }

    public class NSArray : NSObject, IEnumerable<NSObject>
    {
        readonly List<NSObject> items;

        protected NSArray(IEnumerable<NSObject> items)
        {
            this.items = items.ToList();
        }

        public nuint Count => (nuint)items.Count;
        public static NSArray FromNSObjects(params NSObject[] items) => new NSArray(items);
        public T GetItem<T>(nuint index) where T : class => (T)(object)items[(int)index];
        public IEnumerator<NSObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NSSet : NSObject, IEnumerable<NSObject>
    {
        readonly List<NSObject> items = new List<NSObject>();

        public NSSet(params NSObject[] objs)
        {
            items.AddRange(objs.Where((o, i) => !objs.Take(i).Any(o.IsEqual)));
        }

        public nuint Count => (nuint)items.Count;
        public IEnumerator<NSObject> GetEnumerator() => items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NSIndexSet : NSObject, IEnumerable<nuint>
    {
        readonly SortedSet<nuint> indexes;

        public NSIndexSet()
            : this(new nint[0])
        {
        }

        public NSIndexSet(nint index)
            : this(new[] { index })
        {
        }

        internal NSIndexSet(IEnumerable<nint> indexes)
        {
            this.indexes = new SortedSet<nuint>(indexes.Select(i => (nuint)i));
        }

        public IEnumerator<nuint> GetEnumerator() => indexes.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NSIndexPath : NSObject
    {
        NSIndexPath(nint item, nint section)
        {
            Item = item;
            Section = section;
        }

        public nint Item { get; }
        public nint Section { get; }
        public static NSIndexPath FromItemSection(nint item, nint section) => new NSIndexPath(item, section);
        public override bool Equals(object obj) => obj is NSIndexPath other && other.Item == Item && other.Section == Section;
        public override int GetHashCode() => HashCode.Combine(Item, Section);
        /// <summary>
        /// Prints section:item, whereas Foundation's description lists the path's length and
        /// indexes.
        /// </summary>
        public override string ToString() => $"{Section}:{Item}";
    }

    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<NSObject, NSObject> Entries;

        public NSDictionary()
            : this(new Dictionary<NSObject, NSObject>())
        {
        }

        internal NSDictionary(IDictionary<NSObject, NSObject> entries)
        {
            Entries = new Dictionary<NSObject, NSObject>(entries);
        }

        public NSObject this[NSObject key] => Entries.TryGetValue(key, out var value) ? value : null;
        public NSObject this[string key] => this[(NSObject)new NSString(key)];
    }

    public class NSMutableDictionary : NSDictionary
    {
        public NSMutableDictionary(NSDictionary otherDictionary, bool copyItems)
            : base(copyItems ? otherDictionary.Entries.ToDictionary(p => p.Key, p => p.Value.Copy()) : otherDictionary.Entries)
        {
        }

        public void SetValueForKey(NSObject value, NSString key) => Entries[key] = value;
    }
}
