// Stand-in for AppKit's nib loading (macOS host): reads <name>.xib beside the program in this subset of Xcode's format:
//   <document><objects> ... </objects></document>; placeholders customObject id="-2" (File's Owner, the owner passed in), "-1" (First Responder), "-3" (Application).
//   Objects by element (view customView button textField secureTextField popUpButton imageView scrollView clipView splitView stackView
//   collectionView collectionViewItem tableView outlineView tableColumn tableCellView tableRowView textView wkWebView webView menu menuItem
//   window panel customObject arrayController viewController collectionViewFlowLayout) or by customClass="<[Register] name>".
//   Attributes: id identifier title tag state(on/off/mixed) enabled="NO" hidden="YES" toolTip image stringValue keyEquivalent isSeparatorItem
//   vertical selectable editable allowsMultipleSelection rowHeight width autoenablesItems visibleAtLaunch="YES" (windows stay hidden otherwise).
//   Children: <rect key="frame|contentRect" x y width height/>, <autoresizingMask key="autoresizingMask" widthSizable="YES" .../>, <subviews>, <items>,
//   <tableColumns>/<prototypeCellViews>, <buttonCell|textFieldCell|popUpButtonCell key="cell" title type="check|radio" state editable customClass/>,
//   <menu key="submenu|menu">, <view key="contentView">, <modifierMask key="keyEquivalentModifierMask" command shift option control/>,
//   <constraints><constraint firstItem firstAttribute secondItem secondAttribute relation multiplier constant/></constraints>,
//   <connections><outlet property destination/><action selector target/><binding name keyPath destination/></connections>,
//   <userDefinedRuntimeAttributes><userDefinedRuntimeAttribute type="string|number|boolean" keyPath value/></userDefinedRuntimeAttributes>.
//   An outlet's destination without an identifier takes the outlet's name as its identifier. AwakeFromNib then runs on the made objects and the owner.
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

        internal static Nib Load(string name, NSObject owner, NSObject existing = null)
        {
            var path = PathOf(name);
            var objects = File.Exists(path) ? XDocument.Load(path).Root?.Element("objects") : null;
            var nib = new Nib(name, owner, existing, null);
            foreach (var element in objects?.Elements() ?? throw new FileNotFoundException($"no nib {name}.xib with <objects> beside the program", path))
            {
                var obj = nib.Build(element);
                if (obj != null && !nib.IsPlaceholder(element))
                {
                    nib.TopLevel.Add(obj);
                }
            }
            nib.Finish();
            return nib;
        }

        // Made as the runtime makes a class: from a nib through initWithCoder:, else the handle constructor; else init.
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

        internal static void Warn(string message) => Console.Error.WriteLine("nib: " + message);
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
        static readonly Dictionary<string, Type> elements = new Dictionary<string, Type>
        {
            ["view"] = typeof(NSView), ["customView"] = typeof(NSView), ["button"] = typeof(NSButton), ["textField"] = typeof(NSTextField),
            ["secureTextField"] = typeof(NSSecureTextField), ["popUpButton"] = typeof(NSPopUpButton), ["imageView"] = typeof(NSImageView),
            ["scrollView"] = typeof(NSScrollView), ["clipView"] = typeof(NSClipView), ["splitView"] = typeof(NSSplitView), ["stackView"] = typeof(NSStackView),
            ["collectionView"] = typeof(NSCollectionView), ["collectionViewItem"] = typeof(NSCollectionViewItem), ["tableView"] = typeof(NSTableView),
            ["outlineView"] = typeof(NSOutlineView), ["tableColumn"] = typeof(NSTableColumn), ["tableCellView"] = typeof(NSTableCellView),
            ["tableRowView"] = typeof(NSTableRowView), ["textView"] = typeof(NSTextView), ["wkWebView"] = typeof(WKWebView), ["webView"] = typeof(WKWebView),
            ["menu"] = typeof(NSMenu), ["menuItem"] = typeof(NSMenuItem), ["window"] = typeof(NSWindow), ["panel"] = typeof(NSPanel),
            ["customObject"] = typeof(NSObject), ["arrayController"] = typeof(NSArrayController), ["viewController"] = typeof(NSViewController),
            ["collectionViewFlowLayout"] = typeof(NSCollectionViewFlowLayout),
        };

        readonly Dictionary<string, NSObject> ids = new Dictionary<string, NSObject>();
        readonly List<Action> connections = new List<Action>();
        readonly List<NSWindow> shown = new List<NSWindow>();
        readonly NSObject owner;
        readonly NSObject existing;
        readonly Nib outer;

        internal Nib(string name, NSObject owner, NSObject existing, Nib outer)
        {
            Name = name;
            this.owner = owner;
            this.existing = existing;
            this.outer = outer;
        }

        internal string Name { get; }

        internal List<NSObject> Created { get; } = new List<NSObject>();

        internal List<NSObject> TopLevel { get; } = new List<NSObject>();

        internal bool IsPlaceholder(XElement e) => ((string)e.Attribute("id"))?.StartsWith("-") == true;

        NSObject Resolve(string id) => id == null ? null : ids.TryGetValue(id, out var obj) ? obj : outer?.Resolve(id);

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
            elements.TryGetValue(e.Name.LocalName, out var baseType);
            var type = name == null ? null : Registrar.FindType(name);
            if (name != null && type == null)
            {
                NibLoader.Warn($"{Name}.xib: no class registered as {name}");
            }
            type ??= baseType;
            if (type == null)
            {
                return null;
            }
            var obj = existing != null && type.IsInstanceOfType(existing) ? existing : NibLoader.Instantiate(type, name != null);
            Created.Add(obj);
            return obj;
        }

        void Configure(XElement e, NSObject obj)
        {
            if (obj is NSTextField field && e.Element("textFieldCell") == null && e.Element("secureTextFieldCell") == null)
            {
                field.Editable = false;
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
                    case "size" when key == "itemSize" && obj is NSCollectionViewFlowLayout layout:
                        layout.ItemSize = new CGSize(Number(child, "width"), Number(child, "height"));
                        break;
                    case "autoresizingMask" when obj is NSView view:
                        view.AutoresizingMask = new[] { "flexibleMinX", "widthSizable", "flexibleMaxX", "flexibleMinY", "heightSizable", "flexibleMaxY" }
                            .Select((a, i) => (string)child.Attribute(a) == "YES" ? (NSViewResizingMask)(1 << i) : 0).Aggregate((a, b) => a | b);
                        break;
                    case "modifierMask" when obj is NSMenuItem item:
                        item.KeyEquivalentModifierMask = new[] { ("shift", NSEventModifierMask.ShiftKeyMask), ("control", NSEventModifierMask.ControlKeyMask), ("option", NSEventModifierMask.AlternateKeyMask), ("command", NSEventModifierMask.CommandKeyMask) }
                            .Where(m => (string)child.Attribute(m.Item1) == "YES").Select(m => m.Item2).Aggregate((NSEventModifierMask)0, (a, b) => a | b);
                        break;
                    case "subviews":
                        foreach (var sub in child.Elements().Select(Build).OfType<NSView>())
                        {
                            ((NSView)obj).AddSubview(sub);
                        }
                        break;
                    case "items":
                        foreach (var item in child.Elements().Select(Build).OfType<NSMenuItem>())
                        {
                            ((NSMenu)obj).AddItem(item);
                        }
                        break;
                    case "tableColumns":
                        foreach (var column in child.Elements().Select(Build).OfType<NSTableColumn>())
                        {
                            ((NSTableView)obj).AddColumn(column);
                        }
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
                    case "constraints":
                        connections.Add(() => Constrain(child, (NSView)obj));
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

        static CGRect Rect(XElement e) => new CGRect(Number(e, "x"), Number(e, "y"), Number(e, "width"), Number(e, "height"));

        static double Number(XElement e, string name) => double.Parse((string)e.Attribute(name) ?? "0", CultureInfo.InvariantCulture);

        void Apply(NSObject obj, string name, string value)
        {
            var yes = value == "YES";
            switch (name)
            {
                case "identifier" when obj is NSView view:
                    view.Identifier = value;
                    break;
                case "identifier" when obj is NSMenuItem item:
                    item.Identifier = value;
                    break;
                case "identifier" when obj is NSTableColumn column:
                    column.Identifier = value;
                    break;
                case "title":
                    var titled = Registrar.FindKey(obj.GetType(), "Title", true);
                    if (titled?.PropertyType == typeof(string))
                    {
                        titled.SetValue(obj, value);
                    }
                    else if (obj is NSTextField text)
                    {
                        text.StringValue = value;
                    }
                    break;
                case "stringValue" when obj is NSControl control:
                    control.StringValue = value;
                    break;
                case "tag":
                case "toolTip":
                case "keyEquivalent":
                case "rowHeight":
                case "width":
                case "minimumInteritemSpacing":
                case "minimumLineSpacing":
                case "allowsMultipleSelection":
                case "autoenablesItems":
                case "editable":
                case "selectable":
                    var property = Registrar.FindKey(obj.GetType(), name, true);
                    property?.SetValue(obj, Registrar.ToType(value, property.PropertyType));
                    break;
                case "state":
                    Registrar.FindKey(obj.GetType(), "State", true)?.SetValue(obj, value == "on" ? NSCellStateValue.On : value == "mixed" ? NSCellStateValue.Mixed : NSCellStateValue.Off);
                    break;
                case "enabled" when !yes:
                    Registrar.FindKey(obj.GetType(), "Enabled", true)?.SetValue(obj, false);
                    break;
                case "hidden" when yes:
                    Registrar.FindKey(obj.GetType(), "Hidden", true)?.SetValue(obj, true);
                    break;
                case "image":
                    Registrar.FindKey(obj.GetType(), "Image", true)?.SetValue(obj, NSImage.ImageNamed(value));
                    break;
                case "isSeparatorItem" when yes && obj is NSMenuItem item:
                    item.IsSeparatorItem = true;
                    break;
                case "vertical" when obj is NSSplitView split:
                    split.IsVertical = yes;
                    break;
                case "visibleAtLaunch" when yes && obj is NSWindow window:
                    shown.Add(window);
                    break;
                case "type" when obj is NSButton button:
                    button.SetButtonType(value == "check" ? NSButtonType.Switch : value == "radio" ? NSButtonType.Radio : value == "onOff" ? NSButtonType.OnOff
                        : value == "pushOnPushOff" || value == "toggle" ? NSButtonType.PushOnPushOff : NSButtonType.MomentaryPushIn);
                    break;
            }
        }

        // A control's cell: a custom cell class is made, and its attributes are the control's.
        void Cell(XElement e, NSObject obj)
        {
            var control = obj as NSControl;
            var name = (string)e.Attribute("customClass");
            var type = name == null ? null : Registrar.FindType(name);
            if (control != null && type != null)
            {
                var value = control.StringValue;
                control.Cell = (NSCell)NibLoader.Instantiate(type, true);
                control.StringValue = value;
            }
            if (obj is NSTextField field)
            {
                field.Editable = (string)e.Attribute("editable") == "YES";
                field.Selectable = (string)e.Attribute("selectable") == "YES" || field.Editable;
            }
            foreach (var attribute in e.Attributes().Where(a => a.Name.LocalName != "id" && a.Name.LocalName != "customClass" && a.Name.LocalName != "editable" && a.Name.LocalName != "selectable"))
            {
                Apply(obj, attribute.Name.LocalName, attribute.Value);
            }
            var menu = e.Element("menu");
            if (obj is NSPopUpButton popUp && menu != null)
            {
                popUp.Menu = (NSMenu)Build(menu);
                var selected = (string)e.Attribute("selectedItem");
                connections.Add(() => popUp.SelectItem(Resolve(selected) as NSMenuItem ?? popUp.Menu.ItemAt(0)));
            }
        }

        void RuntimeAttributes(XElement e, NSObject obj)
        {
            foreach (var attribute in e.Elements())
            {
                var keyPath = (string)attribute.Attribute("keyPath");
                var raw = (string)attribute.Attribute("value") ?? (string)attribute.Elements().FirstOrDefault()?.Attribute("value");
                if ((string)attribute.Attribute("type") == "string")
                {
                    (obj.RuntimeAttributes ??= new Dictionary<string, string>())[keyPath] = raw;
                }
                try
                {
                    Registrar.SetValue(obj, keyPath, raw);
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
                        if (destination is NSView view && string.IsNullOrEmpty(view.Identifier))
                        {
                            view.Identifier = name;
                        }
                        else if (destination is NSMenuItem item && string.IsNullOrEmpty(item.Identifier))
                        {
                            item.Identifier = name;
                        }
                        break;
                    case "action":
                        var selector = new Selector((string)c.Attribute("selector"));
                        if (source is NSControl control)
                        {
                            (control.Action, control.Target) = (selector, destination);
                        }
                        else if (source is NSMenuItem menuItem)
                        {
                            (menuItem.Action, menuItem.Target) = (selector, destination);
                        }
                        break;
                    case "binding":
                        var options = c.Descendants("string").ToDictionary(s => (string)s.Attribute("key") ?? "", s => s.Value);
                        XibBinding.Bind(source, (string)c.Attribute("name"), destination, (string)c.Attribute("keyPath") ?? "self", options);
                        break;
                }
            }
        }

        void Constrain(XElement e, NSView view)
        {
            NSLayoutAttribute Attribute(string name) => name == null ? NSLayoutAttribute.NoAttribute : (NSLayoutAttribute)Enum.Parse(typeof(NSLayoutAttribute), name, true);
            foreach (var c in e.Elements("constraint"))
            {
                var multiplier = ((string)c.Attribute("multiplier") ?? "1").Split(':').Select(p => double.Parse(p, CultureInfo.InvariantCulture)).Aggregate((a, b) => a / b);
                var relation = (string)c.Attribute("relation") == "greaterThanOrEqual" ? NSLayoutRelation.GreaterThanOrEqual
                    : (string)c.Attribute("relation") == "lessThanOrEqual" ? NSLayoutRelation.LessThanOrEqual : NSLayoutRelation.Equal;
                view.AddNibConstraint(NSLayoutConstraint.Create(Resolve((string)c.Attribute("firstItem")) ?? view, Attribute((string)c.Attribute("firstAttribute")), relation,
                    Resolve((string)c.Attribute("secondItem")), Attribute((string)c.Attribute("secondAttribute")), multiplier, Number(c, "constant")));
            }
        }

        // Connections once every object exists, then AwakeFromNib on what was made and on the owner.
        internal void Finish()
        {
            connections.ForEach(c => c());
            foreach (var obj in Created.Concat(owner != null && !Created.Contains(owner) ? new[] { owner } : new NSObject[0]).ToList())
            {
                obj.AwakeFromNib();
            }
            shown.ForEach(w => w.MakeKeyAndOrderFront(null));
        }
    }
}
