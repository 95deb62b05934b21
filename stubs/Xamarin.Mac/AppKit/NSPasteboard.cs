// Stand-in for AppKit's pasteboards and dragging (macOS host): the general and drag pasteboards with typed items, pasteboard reading and writing protocols, dragging sessions and infos.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using CoreGraphics;
using Foundation;
using ObjCRuntime;

namespace AppKit
{
    /// <summary>
    /// Both pasteboards live in this process alone, unlike AppKit's, which the system shares
    /// between apps. Items hold values by type, and a promised type calls its provider the first
    /// time it is read. Writing turns each writer into an item, and reading asks each class's
    /// static readableTypesForPasteboard: for types and builds objects through
    /// initWithPasteboardPropertyList:ofType:. Beginning a drag clears the one drag pasteboard and
    /// writes the dragged items to it.
    /// </summary>
    public interface INSPasteboardWriting
    {
        string[] GetWritableTypesForPasteboard(NSPasteboard pasteboard);
        NSObject GetPasteboardPropertyListForType(string type);
    }

    // Readers also give a static [Export("readableTypesForPasteboard:")] method, which an interface cannot ask for.
    public interface INSPasteboardReading
    {
        NSObject InitWithPasteboardPropertyList(NSObject propertyList, string type);
    }

    public interface INSPasteboardItemDataProvider
    {
        void FinishedWithDataProvider(NSPasteboard pasteboard);
        void ProvideDataForType(NSPasteboard pasteboard, NSPasteboardItem item, string type);
    }

    public interface INSDraggingSource
    {
    }

    public class NSPasteboardItem : NSObject, INSPasteboardWriting
    {
        readonly Dictionary<string, NSObject> values = new Dictionary<string, NSObject>();
        readonly Dictionary<string, INSPasteboardItemDataProvider> providers = new Dictionary<string, INSPasteboardItemDataProvider>();
        internal NSPasteboard Pasteboard { get; set; }
        public string[] Types => values.Keys.Union(providers.Keys).ToArray();
        public bool SetDataForType(NSData data, string type) => SetValue(data, type);

        internal bool SetValue(NSObject value, string type)
        {
            values[type] = value;
            return true;
        }

        public bool SetDataProviderForTypes(INSPasteboardItemDataProvider dataProvider, string[] types)
        {
            foreach (var type in types)
            {
                providers[type] = dataProvider;
            }
            return true;
        }

        // Promised data is asked of its provider when first read.
        internal NSObject GetValue(string type)
        {
            if (!values.ContainsKey(type) && providers.TryGetValue(type, out var provider))
            {
                provider.ProvideDataForType(Pasteboard, this, type);
            }
            return values.TryGetValue(type, out var value) ? value : null;
        }

        public NSData GetDataForType(string type) => GetValue(type) as NSData;
        public string[] GetWritableTypesForPasteboard(NSPasteboard pasteboard) => Types;
        public NSObject GetPasteboardPropertyListForType(string type) => GetValue(type);
    }

    public class NSPasteboard : NSObject
    {
        internal static readonly NSPasteboard Drag = new NSPasteboard();
        readonly List<NSPasteboardItem> items = new List<NSPasteboardItem>();
        public static NSPasteboard GeneralPasteboard { get; } = new NSPasteboard();
        public string[] Types => items.SelectMany(i => i.Types).Distinct().ToArray();

        /// <summary>
        /// Returns the handle, where AppKit returns the pasteboard's change count.
        /// </summary>
        public nint ClearContents()
        {
            items.Clear();
            return Handle;
        }

        NSPasteboardItem First
        {
            get
            {
                if (items.Count == 0)
                {
                    WriteItem(new NSPasteboardItem());
                }
                return items[0];
            }
        }

        void WriteItem(NSPasteboardItem item)
        {
            item.Pasteboard = this;
            items.Add(item);
        }

        public bool SetDataForType(NSData data, string dataType) => First.SetValue(data, dataType);
        public NSData GetDataForType(string dataType) => items.Select(i => i.GetDataForType(dataType)).FirstOrDefault(d => d != null);

        // Each writer becomes an item holding every type it writes.
        public bool WriteObjects(INSPasteboardWriting[] objects)
        {
            foreach (var writer in objects)
            {
                var item = writer as NSPasteboardItem ?? new NSPasteboardItem();
                if (item != writer)
                {
                    foreach (var type in writer.GetWritableTypesForPasteboard(this))
                    {
                        item.SetValue(writer.GetPasteboardPropertyListForType(type), type);
                    }
                }
                WriteItem(item);
            }
            return true;
        }

        static string[] ReadableTypes(Class cls)
        {
            if (cls.Type == typeof(NSString))
            {
                return new[] { "public.utf8-plain-text" };
            }
            var method = cls.Type == null ? null : Registrar.FindMethod(cls.Type, "readableTypesForPasteboard:");
            return method?.IsStatic == true ? (string[])Registrar.Send(cls.Type, "readableTypesForPasteboard:", (object)null) : new string[0];
        }

        /// <summary>
        /// The options are ignored, unlike AppKit, which filters by them, for instance to file URLs
        /// only.
        /// </summary>
        public bool CanReadObjectForClasses(Class[] classArray, NSDictionary options) =>
            classArray.Any(c => ReadableTypes(c).Any(t => items.Any(i => i.Types.Contains(t))));

        // An object of the first class that reads one of an item's types, made the way the runtime makes it.
        public NSObject[] ReadObjectsForClasses(Class[] classArray, NSDictionary options)
        {
            var result = new List<NSObject>();
            foreach (var item in items)
            {
                foreach (var cls in classArray)
                {
                    var type = ReadableTypes(cls).FirstOrDefault(t => item.Types.Contains(t));
                    if (type != null)
                    {
                        var value = item.GetValue(type);
                        result.Add(cls.Type == typeof(NSString) ? new NSString(value?.ToString() ?? "")
                            : (NSObject)Registrar.Send(Xamarin.Mac.Host.NibLoader.Instantiate(cls.Type), "initWithPasteboardPropertyList:ofType:", value, type));
                        break;
                    }
                }
            }
            return result.ToArray();
        }
    }

    public class NSDraggingItem : NSObject
    {
        public NSDraggingItem(INSPasteboardWriting pasteboardWriter)
        {
            Item = pasteboardWriter;
        }

        public INSPasteboardWriting Item { get; }
    }

    public class NSDraggingSession : NSObject
    {
        NSDraggingSession(NSView source)
        {
            Source = source;
        }

        // The session a view began while the user's drag runs.
        internal static NSDraggingSession Current { get; set; }
        internal NSView Source { get; }
        public NSPasteboard DraggingPasteboard => NSPasteboard.Drag;

        internal static NSDraggingSession Begin(NSDraggingItem[] items, NSView source)
        {
            NSPasteboard.Drag.ClearContents();
            NSPasteboard.Drag.WriteObjects(items.Select(i => i.Item).ToArray());
            return Current = new NSDraggingSession(source);
        }
    }

    public class NSDraggingInfo : NSObject
    {
        internal NSDraggingInfo(NSObject source, CGPoint location)
        {
            DraggingSource = source;
            DraggingLocation = location;
        }

        public NSPasteboard DraggingPasteboard => NSPasteboard.Drag;
        public NSObject DraggingSource { get; }

        // In the destination window's coordinates.
        public CGPoint DraggingLocation { get; }
    }
}
