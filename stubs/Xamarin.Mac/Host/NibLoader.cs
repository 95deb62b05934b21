// Stand-in for AppKit's nib loading (macOS host): reads <name>.xib beside the program, in this subset of Xcode's format:
//   <document><objects>...</objects></document>; placeholders customObject id="-2" (File's Owner: the owner passed in), "-1" (First Responder), "-3" (Application).
//   Objects by element (view customView button textField secureTextField popUpButton imageView scrollView clipView splitView stackView collectionView
//   collectionViewItem collectionViewFlowLayout tableView outlineView tableColumn tableCellView tableRowView textView wkWebView menu menuItem window panel
//   customObject arrayController viewController) or by customClass (a [Register] name). An attribute sets the property of that name (identifier title tag
//   toolTip enabled="NO" hidden="YES" state="on" image stringValue keyEquivalent rowHeight selectable autoenablesItems ...); vertical, isSeparatorItem,
//   visibleAtLaunch="YES" (else a window stays hidden until shown). Children: <rect key="frame|contentRect" x y width height/>, <autoresizingMask
//   widthSizable="YES" .../>, <subviews>, <items>, <tableColumns>, <prototypeCellViews>, a <...Cell key="cell" title type="check|radio" editable customClass>
//   whose attributes are the control's (a popUpButtonCell holds <menu key="menu"> and selectedItem), <modifierMask command shift option control/>,
//   <size key="itemSize"/>, any object with key="x" (contentView, submenu, documentView...) set as property x, <userDefinedRuntimeAttributes>
//   (<userDefinedRuntimeAttribute type="string|number|boolean" keyPath value/>), <connections> with <outlet property destination/>,
//   <action selector target/> and <binding name keyPath destination/>. An outlet's destination without an identifier takes the outlet's name.
//   After the connections, AwakeFromNib runs on the made objects and the owner.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using WebKit;

namespace Xamarin.Mac.Host
{
    static class NibLoader
    {
        internal static string PathOf(string name) => Path.Combine(AppContext.BaseDirectory, name + ".xib");
        internal static bool Exists(string name) => File.Exists(PathOf(name));
        internal static void Warn(string message) => Console.Error.WriteLine("nib: " + message);

        internal static Nib Load(string name, NSObject owner, NSObject existing = null)
        {
            var objects = Exists(name) ? XDocument.Load(PathOf(name)).Root?.Element("objects") : null;
            var nib = new Nib(name, owner, existing, null);
            foreach (var element in objects?.Elements() ?? throw new FileNotFoundException($"no nib {name}.xib with <objects> beside the program", PathOf(name)))
            {
                var obj = nib.Build(element);
                if (obj != null && !((string)element.Attribute("id")).StartsWith("-"))
                {
                    nib.TopLevel.Add(obj);
                }
            }
            nib.Finish();
            return nib;
        }

        // Made as the runtime makes a class: from a nib through initWithCoder:, else the handle constructor, else init.
        internal static NSObject Instantiate(Type type, bool decoding = false)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var coder = decoding ? type.GetConstructor(all, null, new[] { typeof(NSCoder) }, null) : null;
            var plain = type.GetConstructor(all, null, Type.EmptyTypes, null);
            var handle = type.GetConstructor(all, null, new[] { typeof(IntPtr) }, null);
            var ctor = (decoding ? new[] { coder, handle, plain } : new[] { plain, handle }).FirstOrDefault(c => c != null)
                ?? throw new InvalidOperationException($"{type.Name} has no constructor the nib loader can use");
            try
            {
                return (NSObject)ctor.Invoke(ctor == coder ? new object[] { new NSCoder() } : ctor == handle ? new object[] { IntPtr.Zero } : null);
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }
    }

    // A cell view prototype of a table column, made anew for each MakeView.
    sealed class NibPrototype
    {
        readonly Nib nib;
        readonly XElement element;

        internal NibPrototype(Nib nib, XElement element)
        {
            this.nib = nib;
            this.element = element;
        }

        internal NSObject Instantiate(NSObject owner)
        {
            var copy = new Nib(nib.Name, owner, null, nib);
            var obj = copy.Build(element);
            copy.Finish();
            return obj;
        }
    }

    sealed class Nib
    {
        static readonly Dictionary<string, Type> elements = new[]
        {
            typeof(NSButton), typeof(NSTextField), typeof(NSSecureTextField), typeof(NSPopUpButton), typeof(NSImageView), typeof(NSScrollView), typeof(NSClipView),
            typeof(NSSplitView), typeof(NSStackView), typeof(NSCollectionView), typeof(NSCollectionViewItem), typeof(NSCollectionViewFlowLayout), typeof(NSTableView),
            typeof(NSOutlineView), typeof(NSTableColumn), typeof(NSTableCellView), typeof(NSTableRowView), typeof(NSTextView), typeof(WKWebView), typeof(NSMenu),
            typeof(NSMenuItem), typeof(NSWindow), typeof(NSPanel), typeof(NSArrayController), typeof(NSViewController), typeof(NSView),
        }.ToDictionary(t => char.ToLowerInvariant(t.Name[2]) + t.Name.Substring(3));
        readonly Dictionary<string, NSObject> ids = new Dictionary<string, NSObject>();
        readonly List<Action> connections = new List<Action>();
        readonly List<NSWindow> shown = new List<NSWindow>();
        readonly NSObject owner;
        readonly NSObject existing;
        readonly Nib outer;

        internal Nib(string name, NSObject owner, NSObject existing, Nib outer)
        {
            (Name, this.owner, this.existing, this.outer) = (name, owner, existing, outer);
        }

        internal string Name { get; }
        internal List<NSObject> Created { get; } = new List<NSObject>();
        internal List<NSObject> TopLevel { get; } = new List<NSObject>();
        NSObject Resolve(string id) => id == null ? null : ids.TryGetValue(id, out var obj) ? obj : outer?.Resolve(id);
        static CGRect Rect(XElement e) => new CGRect(Number(e, "x"), Number(e, "y"), Number(e, "width"), Number(e, "height"));
        static double Number(XElement e, string name) => double.Parse((string)e.Attribute(name) ?? "0", CultureInfo.InvariantCulture);
        static bool Yes(XElement e, string name) => (string)e.Attribute(name) == "YES";

        internal NSObject Build(XElement e)
        {
            var id = (string)e.Attribute("id");
            var obj = id == "-2" ? owner : id == "-3" ? NSApplication.SharedApplication : id == "-1" ? null : Create(e);
            if (id != null)
            {
                ids[id] = obj;
            }
            if (obj != null)
            {
                Configure(e, obj);
            }
            return obj;
        }

        NSObject Create(XElement e)
        {
            var name = (string)e.Attribute("customClass");
            var element = e.Name.LocalName == "customView" ? "view" : e.Name.LocalName == "wkWebView" ? "webView" : e.Name.LocalName;
            var type = name == null ? null : Registrar.FindType(name);
            if (name != null && type == null)
            {
                NibLoader.Warn($"{Name}.xib: no class registered as {name}");
            }
            type ??= elements.TryGetValue(element, out var known) ? known : element == "customObject" ? typeof(NSObject) : null;
            var obj = type == null ? null : existing != null && type.IsInstanceOfType(existing) ? existing : NibLoader.Instantiate(type, name != null);
            if (obj != null)
            {
                Created.Add(obj);
            }
            return obj;
        }

        void Configure(XElement e, NSObject obj)
        {
            if (obj is NSTextField label)
            {
                label.Editable = label.Selectable = false;
            }
            foreach (var attribute in e.Attributes())
            {
                Apply(obj, attribute.Name.LocalName, attribute.Value);
            }
            foreach (var child in e.Elements())
            {
                var key = (string)child.Attribute("key");
                switch (child.Name.LocalName)
                {
                    case "rect" when key == "frame" && obj is NSView view:
                        view.Frame = Rect(child);
                        break;
                    case "rect" when key == "contentRect" && obj is NSWindow window:
                        window.SetFrame(Rect(child), false);
                        break;
                    case "size" when obj is NSCollectionViewFlowLayout layout:
                        layout.ItemSize = new CGSize(Number(child, "width"), Number(child, "height"));
                        break;
                    case "autoresizingMask" when obj is NSView view:
                        view.AutoresizingMask = (NSViewResizingMask)new[] { "flexibleMinX", "widthSizable", "flexibleMaxX", "flexibleMinY", "heightSizable", "flexibleMaxY" }
                            .Select((a, i) => Yes(child, a) ? 1 << i : 0).Sum();
                        break;
                    case "modifierMask" when obj is NSMenuItem item:
                        item.KeyEquivalentModifierMask = (NSEventModifierMask)new[] { "shift", "control", "option", "command" }.Select((a, i) => Yes(child, a) ? 1UL << (17 + i) : 0).Sum(m => (long)m);
                        break;
                    case "subviews":
                        child.Elements().Select(Build).OfType<NSView>().ToList().ForEach(((NSView)obj).AddSubview);
                        break;
                    case "items":
                        child.Elements().Select(Build).OfType<NSMenuItem>().ToList().ForEach(((NSMenu)obj).AddItem);
                        break;
                    case "tableColumns":
                        child.Elements().Select(Build).OfType<NSTableColumn>().ToList().ForEach(((NSTableView)obj).AddColumn);
                        break;
                    case "prototypeCellViews":
                        foreach (var prototype in child.Elements())
                        {
                            ((NSTableColumn)obj).Prototypes[(string)prototype.Attribute("identifier") ?? ((NSTableColumn)obj).Identifier ?? ""] = new NibPrototype(this, prototype);
                        }
                        break;
                    case "connections":
                        connections.Add(() => Connect(child, obj));
                        break;
                    case "userDefinedRuntimeAttributes":
                        RuntimeAttributes(child, obj);
                        break;
                    case var cell when cell.EndsWith("Cell") && key == "cell":
                        Cell(child, obj);
                        break;
                    default:
                        var part = key == null ? null : Build(child);
                        var property = part == null ? null : Registrar.FindKey(obj.GetType(), key, true);
                        if (property != null && property.PropertyType.IsInstanceOfType(part))
                        {
                            property.SetValue(obj, part);
                        }
                        break;
                }
            }
        }

        // An attribute sets the property of its name; a few values need reading first.
        void Apply(NSObject obj, string name, string value)
        {
            object converted = value;
            switch (name)
            {
                case "visibleAtLaunch" when value == "YES" && obj is NSWindow window:
                    shown.Add(window);
                    return;
                case "type" when obj is NSButton button:
                    button.SetButtonType(value == "check" ? NSButtonType.Switch : value == "radio" ? NSButtonType.Radio : value == "onOff" ? NSButtonType.OnOff
                        : value == "pushOnPushOff" || value == "toggle" ? NSButtonType.PushOnPushOff : NSButtonType.MomentaryPushIn);
                    return;
                case "title" when obj is NSTextField:
                    name = "stringValue";
                    break;
                case "state":
                    converted = value == "on" ? NSCellStateValue.On : value == "mixed" ? NSCellStateValue.Mixed : NSCellStateValue.Off;
                    break;
                case "image":
                    converted = NSImage.ImageNamed(value);
                    break;
                case "vertical":
                    name = "IsVertical";
                    break;
                case "isSeparatorItem":
                    name = "IsSeparatorItem";
                    break;
            }
            var property = Registrar.FindKey(obj.GetType(), name, true);
            try
            {
                property?.SetValue(obj, Registrar.ToType(converted, property.PropertyType));
            }
            catch (Exception e) when (e is ArgumentException || e is FormatException || e is InvalidCastException)
            {
                NibLoader.Warn($"{Name}.xib: {name}=\"{value}\": {e.Message}");
            }
        }

        // A control's cell: a custom cell class is made, and its attributes are the control's.
        void Cell(XElement e, NSObject obj)
        {
            var type = Registrar.FindType((string)e.Attribute("customClass") ?? "");
            if (obj is NSControl control && type != null)
            {
                var value = control.StringValue;
                control.Cell = (NSCell)NibLoader.Instantiate(type, true);
                control.StringValue = value;
            }
            if (obj is NSTextField field)
            {
                field.Editable = Yes(e, "editable");
                field.Selectable = Yes(e, "selectable") || field.Editable;
            }
            foreach (var attribute in e.Attributes().Where(a => !new[] { "id", "customClass", "editable", "selectable" }.Contains(a.Name.LocalName)))
            {
                Apply(obj, attribute.Name.LocalName, attribute.Value);
            }
            if (obj is NSPopUpButton popUp && e.Element("menu") != null)
            {
                popUp.Menu = (NSMenu)Build(e.Element("menu"));
                connections.Add(() => popUp.SelectItem(Resolve((string)e.Attribute("selectedItem")) as NSMenuItem ?? popUp.Menu.ItemAt(0)));
            }
        }

        void RuntimeAttributes(XElement e, NSObject obj)
        {
            foreach (var attribute in e.Elements())
            {
                var keyPath = (string)attribute.Attribute("keyPath");
                var value = (string)attribute.Attribute("value") ?? (string)attribute.Elements().FirstOrDefault()?.Attribute("value");
                if ((string)attribute.Attribute("type") == "string")
                {
                    (obj.RuntimeAttributes ??= new Dictionary<string, string>())[keyPath] = value;
                }
                try
                {
                    Registrar.SetValue(obj, keyPath, value);
                }
                catch (Exception ex)
                {
                    NibLoader.Warn($"{Name}.xib: runtime attribute {keyPath}: {ex.Message}");
                }
            }
        }

        void Connect(XElement e, NSObject source)
        {
            foreach (var c in e.Elements())
            {
                var destination = Resolve((string)c.Attribute("destination") ?? (string)c.Attribute("target"));
                var selector = new Selector((string)c.Attribute("selector") ?? "");
                switch (c.Name.LocalName)
                {
                    case "outlet":
                        var name = (string)c.Attribute("property");
                        var property = Registrar.FindKey(source.GetType(), name, true);
                        if (property == null || destination != null && !property.PropertyType.IsInstanceOfType(destination))
                        {
                            NibLoader.Warn($"{Name}.xib: {source.GetType().Name} has no outlet {name} for a {destination?.GetType().Name}");
                            break;
                        }
                        property.SetValue(source, destination);
                        var identified = Registrar.FindKey(destination?.GetType() ?? typeof(object), "Identifier", true);
                        if (identified != null && string.IsNullOrEmpty((string)identified.GetValue(destination)))
                        {
                            identified.SetValue(destination, name);
                        }
                        break;
                    case "action" when source is NSControl control:
                        (control.Action, control.Target) = (selector, destination);
                        break;
                    case "action" when source is NSMenuItem item:
                        (item.Action, item.Target) = (selector, destination);
                        break;
                    case "binding":
                        var options = c.Descendants("string").ToDictionary(s => (string)s.Attribute("key") ?? "", s => s.Value);
                        XibBinding.Bind(source, (string)c.Attribute("name"), destination, (string)c.Attribute("keyPath") ?? "self", options);
                        break;
                }
            }
        }

        // Connections once every object exists, then AwakeFromNib on what was made and on the owner.
        internal void Finish()
        {
            connections.ForEach(c => c());
            Created.Concat(owner != null && !Created.Contains(owner) ? new[] { owner } : new NSObject[0]).ToList().ForEach(o => o.AwakeFromNib());
            shown.ForEach(w => w.MakeKeyAndOrderFront(null));
        }
    }
}
