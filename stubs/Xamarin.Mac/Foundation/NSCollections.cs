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
        internal readonly List<NSObject> Items;

        public NSArray()
        {
            Items = new List<NSObject>();
        }

        internal NSArray(IEnumerable<NSObject> items)
        {
            Items = items.ToList();
        }

        public nuint Count => (nuint)Items.Count;

        public static NSArray FromNSObjects(params NSObject[] items) => new NSArray(items);

        public T GetItem<T>(nuint index) where T : class => (T)(object)Items[(int)index];

        public IEnumerator<NSObject> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NSMutableArray : NSArray
    {
        public void Add(NSObject obj) => Items.Add(obj);

        public void RemoveAllObjects() => Items.Clear();
    }

    public class NSSet : NSObject, IEnumerable<NSObject>
    {
        readonly List<NSObject> items;

        public NSSet(params NSObject[] objs)
        {
            items = new List<NSObject>();
            foreach (var item in objs.Where(o => !items.Any(o.IsEqual)))
            {
                items.Add(item);
            }
        }

        public nuint Count => (nuint)items.Count;

        public IEnumerator<NSObject> GetEnumerator() => items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class NSIndexSet : NSObject, IEnumerable<nuint>
    {
        readonly SortedSet<nuint> indexes;

        public NSIndexSet()
        {
            indexes = new SortedSet<nuint>();
        }

        public NSIndexSet(nint index)
        {
            indexes = new SortedSet<nuint> { (nuint)index };
        }

        internal NSIndexSet(IEnumerable<nint> indexes)
        {
            this.indexes = new SortedSet<nuint>(indexes.Select(i => (nuint)i));
        }

        public nuint Count => (nuint)indexes.Count;

        public nuint FirstIndex => indexes.Count == 0 ? nuint.MaxValue : indexes.Min;

        public bool Contains(nuint index) => indexes.Contains(index);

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

        public override string ToString() => $"{Section}:{Item}";
    }

    public class NSDictionary : NSObject
    {
        internal readonly Dictionary<NSObject, NSObject> Entries;

        public NSDictionary()
        {
            Entries = new Dictionary<NSObject, NSObject>();
        }

        internal NSDictionary(IDictionary<NSObject, NSObject> entries)
        {
            Entries = new Dictionary<NSObject, NSObject>(entries);
        }

        public nuint Count => (nuint)Entries.Count;

        public NSObject this[NSObject key] => Entries.TryGetValue(key, out var value) ? value : null;

        public NSObject this[string key] => this[(NSObject)new NSString(key)];
    }

    public class NSMutableDictionary : NSDictionary
    {
        public NSMutableDictionary()
        {
        }

        public NSMutableDictionary(NSDictionary otherDictionary, bool copyItems)
            : base(copyItems ? otherDictionary.Entries.ToDictionary(p => p.Key, p => p.Value.Copy()) : otherDictionary.Entries)
        {
        }

        public void SetValueForKey(NSObject value, NSString key)
        {
            if (value == null)
            {
                Entries.Remove(key);
            }
            else
            {
                Entries[key] = value;
            }
        }
    }
}
