// Stand-in for the user at the Mac (macOS host): the actions read from standard input, one a line, each answered on standard output.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AppKit;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using SkiaSharp;

namespace Xamarin.Mac.Host
{
    static class UserActions
    {
        // Mac virtual key codes by position: the ANSI keys unshifted, then shifted.
        const string plainKeys = "asdfhgzxcv\0bqweryt123465=97-80]ou[ip\rlj'k;\\,/nm.\t `";
        const string shiftedKeys = "ASDFHGZXCV\0BQWERYT!@#$^%+(&_*)}OU{IP\rLJ\"K:|<?NM>\t ~";
        static readonly Dictionary<string, (ushort Code, string Characters)> namedKeys = new Dictionary<string, (ushort, string)>
        {
            ["left"] = (123, "\uF702"), ["right"] = (124, "\uF703"), ["down"] = (125, "\uF701"), ["up"] = (126, "\uF700"), ["delete"] = (51, "\u007F"),
            ["space"] = (49, " "), ["return"] = (36, "\r"), ["escape"] = (53, "\u001B"), ["tab"] = (48, "\t"), ["f2"] = (120, "\uF705"),
        };
        static NSSavePanel panel;
        static bool? panelAnswer;
        static NSMenu popUp;
        static bool? popUpChosen;
        static NSApplication App => NSApplication.SharedApplication;
        internal static void Start() => MainLoop.Current.ReadInput(Console.In);

        internal static void Perform(string line)
        {
            var words = line.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#"))
            {
                return;
            }
            var rest = line.Trim().Substring(words[0].Length).Trim();
            Console.WriteLine(Answer(words[0], words.Skip(1).ToArray(), rest));
        }

        static string Answer(string action, string[] args, string rest)
        {
            switch (action)
            {
                case "menu" when args.Length > 0:
                    return Menu(rest);
                case "click" when args.Length == 1 || args.Length == 2 && int.TryParse(args[1], out _):
                    return Click(args[0], args.Length == 2 ? int.Parse(args[1]) : 0);
                case "type" when args.Length >= 1:
                    return Type(args[0], rest.Substring(args[0].Length).TrimStart());
                case "select" when args.Length >= 2 && int.TryParse(args[1], out var index):
                    return Select(args[0], index, args.Contains("cmd"), args.Contains("shift"));
                case "check" when args.Length == 2 && (args[1] == "on" || args[1] == "off"):
                    return Check(args[0], args[1] == "on");
                case "key" when args.Length >= 1:
                    return Key(args[0], Modifiers(args.Skip(1)));
                case "mouse" when args.Length == 4 && Point(args, 2, out var point):
                    return Mouse(args[0], args[1], point);
                case "drag" when args.Length == 5 && int.TryParse(args[1], out var item) && Point(args, 3, out var at):
                    return Drag(args[0], item, args[2], at);
                case "choose" when args.Length > 0:
                    return Choose(rest);
                case "cancel":
                    return Cancel();
                case "screen":
                    return Screen.Print();
                case "snapshot" when args.Length >= 2:
                    return Snapshot(args[0], rest.Substring(args[0].Length).Trim());
                default:
                    return $"unknown action: {string.Join(" ", new[] { action }.Concat(args))}";
            }
        }

        static bool Point(string[] args, int at, out CGPoint point)
        {
            var ok = double.TryParse(args[at], NumberStyles.Float, CultureInfo.InvariantCulture, out var x) & double.TryParse(args[at + 1], NumberStyles.Float, CultureInfo.InvariantCulture, out var y);
            point = new CGPoint(x, y);
            return ok;
        }

        static NSEventModifierMask Modifiers(IEnumerable<string> words) => words.Select(w => w == "cmd" ? NSEventModifierMask.CommandKeyMask : w == "shift" ? NSEventModifierMask.ShiftKeyMask
            : w == "alt" ? NSEventModifierMask.AlternateKeyMask : w == "ctrl" ? NSEventModifierMask.ControlKeyMask : 0).Aggregate((NSEventModifierMask)0, (a, b) => a | b);

        // A view by identifier in the key window, then in the other visible windows; the nth one with that identifier.
        static NSView Find(string id, int nth = 0) => new[] { App.KeyWindow }.Concat(App.Windows).Where(w => w != null).Distinct()
            .SelectMany(w => w.ContentView.Tree()).Where(v => v.Identifier == id).Skip(nth).FirstOrDefault();

        // Why the user cannot act on the view, or null.
        static string Blocked(NSView view, string id)
        {
            if (view == null)
            {
                return $"no such id: {id}";
            }
            if (view.IsHiddenOrHasHiddenAncestor)
            {
                return $"hidden: {id}";
            }
            if (view is NSControl control && !control.Enabled)
            {
                return $"disabled: {id}";
            }
            if (App.ModalWindow != null && view.Window != App.ModalWindow)
            {
                return $"blocked by the modal window \"{App.ModalWindow.Title}\": {id}";
            }
            if (!view.Window.IsKeyWindow)
            {
                view.Window.MakeKeyAndOrderFront(null);
            }
            return null;
        }

        static NSEvent MouseEvent(NSEventType type, NSView view, CGPoint point, NSEventModifierMask modifiers = 0)
        {
            var location = view.ConvertPointToView(point, null);
            NSEvent.CurrentMouseLocation = new CGPoint(view.Window.Frame.X + location.X, view.Window.Frame.Y + location.Y);
            NSEvent.CurrentPressedMouseButtons = type == NSEventType.LeftMouseUp ? 0u : 1u;
            return App.CurrentEvent = new NSEvent(type, modifiers, view.Window) { LocationInWindow = location };
        }

        static CGPoint Center(NSView view) => new CGPoint(view.Bounds.GetMidX(), view.Bounds.GetMidY());

        // The nth of the views with that identifier (the shapes of a collection share one).
        static string Click(string id, int nth)
        {
            var view = Find(id, nth);
            var blocked = Blocked(view, id);
            if (blocked != null)
            {
                return blocked;
            }
            // Only a mouse-up is posted before the click is performed, with no mouse-down before
            // it as a real click gives.
            MouseEvent(NSEventType.LeftMouseUp, view, Center(view));
            switch (view)
            {
                case NSPopUpButton _:
                    return $"a pop-up button: select {id} <index>";
                case NSButton button:
                    button.PerformClick(button);
                    if (button.Toggles)
                    {
                        XibBinding.Push(button, "value", button.State == NSCellStateValue.On);
                    }
                    return "ok";
                case NSControl control:
                    control.PerformAction();
                    return "ok";
                default:
                    Mouse("down", id, Center(view));
                    return Mouse("up", id, Center(view));
            }
        }

        static string Type(string id, string text)
        {
            var view = Find(id);
            var blocked = Blocked(view, id);
            if (blocked == null && view is NSTextView textView)
            {
                view.Window.MakeFirstResponder(textView);
                textView.TypeText(text);
                return "ok";
            }
            if (blocked != null || !(view is NSTextField field) || !field.Editable)
            {
                return blocked ?? $"not an editable text field: {id}";
            }
            view.Window.MakeFirstResponder(field);
            field.TypeText(text);
            XibBinding.Push(field, "value", text);
            field.PerformAction();
            return "ok";
        }

        static string Check(string id, bool on)
        {
            var view = Find(id);
            var blocked = Blocked(view, id);
            if (blocked != null || !(view is NSButton button))
            {
                return blocked ?? $"not a button: {id}";
            }
            var state = on ? NSCellStateValue.On : NSCellStateValue.Off;
            if (button.State == state)
            {
                return $"ok (already {(on ? "on" : "off")})";
            }
            MouseEvent(NSEventType.LeftMouseUp, view, Center(view));
            button.State = state;
            XibBinding.Push(button, "value", on);
            button.PerformAction();
            return "ok";
        }

        static string Select(string id, int index, bool command, bool shift)
        {
            var view = Find(id);
            var blocked = Blocked(view, id);
            if (blocked != null)
            {
                return blocked;
            }
            MouseEvent(NSEventType.LeftMouseDown, view, Center(view), (command ? NSEventModifierMask.CommandKeyMask : 0) | (shift ? NSEventModifierMask.ShiftKeyMask : 0));
            switch (view)
            {
                case NSPopUpButton popUp:
                    var item = popUp.ItemAtIndex(index);
                    if (item == null || item.IsSeparatorItem || !item.Enabled)
                    {
                        return $"no item {index} to choose (items: {popUp.ItemCount})";
                    }
                    popUp.SelectItem(item);
                    XibBinding.Push(popUp, "selectedIndex", index);
                    XibBinding.Push(popUp, "value", item.Title);
                    _ = item.Action != null ? item.Perform() : popUp.PerformAction();
                    return $"ok: {item.Title}";
                case NSTableView table:
                    return table.UserSelect(index, command, shift);
                case NSCollectionView collection:
                    return collection.UserSelect(index);
                default:
                    return $"nothing to select in {id}";
            }
        }

        static string Key(string key, NSEventModifierMask modifiers)
        {
            var window = App.KeyWindow;
            if (window == null)
            {
                return "no key window";
            }
            ushort code;
            string characters;
            if (namedKeys.TryGetValue(key, out var named))
            {
                (code, characters) = named;
                modifiers |= code >= 120 ? NSEventModifierMask.FunctionKeyMask | (code >= 123 ? NSEventModifierMask.NumericPadKeyMask : 0) : 0;
            }
            else if (key.Length == 1 && (plainKeys.IndexOf(key[0]) >= 0 || shiftedKeys.IndexOf(key[0]) >= 0))
            {
                var plain = plainKeys.IndexOf(key[0]);
                code = (ushort)(plain >= 0 ? plain : shiftedKeys.IndexOf(key[0]));
                modifiers |= plain < 0 ? NSEventModifierMask.ShiftKeyMask : 0;
                characters = modifiers.HasFlag(NSEventModifierMask.ShiftKeyMask) ? shiftedKeys[code].ToString() : key;
            }
            else
            {
                return $"unknown key: {key}";
            }
            string answer = null;
            foreach (var type in new[] { NSEventType.KeyDown, NSEventType.KeyUp })
            {
                var e = App.CurrentEvent = new NSEvent(type, modifiers, window) { KeyCode = code, Characters = characters, CharactersIgnoringModifiers = characters };
                var item = type == NSEventType.KeyDown && modifiers.HasFlag(NSEventModifierMask.CommandKeyMask) ? KeyEquivalent(App.MainMenu, e) : null;
                if (item != null)
                {
                    item.Perform();
                    answer = $"ok: menu {MenuName(item)}";
                    continue;
                }
                e = NSEvent.Monitored(e);
                if (e == null)
                {
                    answer ??= "ok";
                    continue;
                }
                NSResponder.Unhandled = false;
                if (type == NSEventType.KeyDown)
                {
                    window.FirstResponder.KeyDown(e);
                }
                else
                {
                    window.FirstResponder.KeyUp(e);
                }
                answer ??= NSResponder.Unhandled ? "ok (no responder took it)" : "ok";
            }
            return answer;
        }

        // The enabled main-menu item whose key equivalent and modifiers match; shift only counts for letters.
        static NSMenuItem KeyEquivalent(NSMenu menu, NSEvent e)
        {
            const NSEventModifierMask keys = NSEventModifierMask.CommandKeyMask | NSEventModifierMask.AlternateKeyMask | NSEventModifierMask.ControlKeyMask;
            return menu?.AllItems().FirstOrDefault(i => i.KeyEquivalent.Length == 1 && !Hidden(i) && Enabled(i)
                && string.Equals(i.KeyEquivalent, e.CharactersIgnoringModifiers, char.IsLetter(i.KeyEquivalent[0]) ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal)
                && (i.KeyEquivalentModifierMask & keys) == (e.ModifierFlags & keys)
                && (!char.IsLetter(i.KeyEquivalent[0]) || (char.IsUpper(i.KeyEquivalent[0]) || i.KeyEquivalentModifierMask.HasFlag(NSEventModifierMask.ShiftKeyMask)) == e.ModifierFlags.HasFlag(NSEventModifierMask.ShiftKeyMask)));
        }

        static string Mouse(string kind, string id, CGPoint point, NSView view = null)
        {
            var type = kind == "down" ? NSEventType.LeftMouseDown : kind == "drag" ? NSEventType.LeftMouseDragged : kind == "up" ? NSEventType.LeftMouseUp : (NSEventType?)null;
            view ??= Find(id);
            var blocked = type == null ? $"mouse down, drag or up, not {kind}" : Blocked(view, id);
            if (blocked != null)
            {
                return blocked;
            }
            var e = NSEvent.Monitored(MouseEvent(type.Value, view, point));
            if (type == NSEventType.LeftMouseDown && view.AcceptsFirstResponder())
            {
                view.Window.MakeFirstResponder(view);
            }
            if (e != null)
            {
                (type == NSEventType.LeftMouseDown ? (Action<NSEvent>)view.MouseDown : type == NSEventType.LeftMouseUp ? view.MouseUp : view.MouseDragged)(e);
            }
            return "ok";
        }

        // The source writes the drag pasteboard as a table, collection or dragging view does; the destination reads it as AppKit asks it to.
        static string Drag(string sourceId, int index, string targetId, CGPoint point)
        {
            var source = Find(sourceId);
            source = source is NSTableView || source is NSCollectionView ? source : Find(sourceId, index);
            var target = Find(targetId);
            var blocked = Blocked(source, sourceId) ?? Blocked(target, targetId);
            if (blocked != null)
            {
                return blocked;
            }
            NSPasteboard.Drag.ClearContents();
            NSDraggingSession.Current = null;
            var origin = source.ConvertPointToView(Center(source), null);
            if (source is NSOutlineView outline)
            {
                var item = outline.ItemAtRow(index);
                var writer = item == null ? null : outline.DataSource?.PasteboardWriterForItem(outline, item);
                if (writer == null)
                {
                    return $"row {index} of {sourceId} cannot be dragged";
                }
                NSPasteboard.Drag.WriteObjects(new[] { writer });
                outline.DataSource.DraggingSessionWillBegin(outline, NSDraggingSession.Begin(new[] { new NSDraggingItem(writer) }, outline), origin, NSArray.FromNSObjects(item));
            }
            else if (source is NSCollectionView collection)
            {
                var path = collection.PathAt(index);
                var writer = path == null ? null : collection.Delegate?.PasteboardWriter(collection, path);
                if (writer == null)
                {
                    return $"item {index} of {sourceId} cannot be dragged";
                }
                // Unlike the outline path, no will-begin call reaches the collection view's
                // delegate, which AppKit makes when a drag session starts.
                NSDraggingSession.Begin(new[] { new NSDraggingItem(writer) }, collection);
            }
            else
            {
                Mouse("down", sourceId, Center(source), source);
                Mouse("drag", sourceId, new CGPoint(Center(source).X + 5, Center(source).Y + 5), source);
                if (NSDraggingSession.Current == null)
                {
                    return $"{sourceId} began no drag";
                }
            }
            var types = NSPasteboard.Drag.Types;
            if (!target.DraggedTypes.Intersect(types).Any())
            {
                return $"{targetId} takes none of {string.Join(", ", types)}";
            }
            var info = new NSDraggingInfo(source, target.ConvertPointToView(point, null));
            MouseEvent(NSEventType.LeftMouseUp, target, point);
            NSEvent.CurrentPressedMouseButtons = 0;
            if (target is NSOutlineView destination && destination.DataSource != null)
            {
                var (item, childIndex) = destination.DropTarget(point);
                return destination.DataSource.ValidateDrop(destination, info, item, childIndex) != NSDragOperation.None
                    && destination.DataSource.AcceptDrop(destination, info, item, childIndex) ? "dropped" : $"{targetId} refused the drop";
            }
            // The target is entered and then dropped on, with no dragging-updated calls in
            // between, as AppKit makes while the pointer moves over it.
            if (target.DraggingEntered(info) == NSDragOperation.None)
            {
                target.DraggingExited(info);
                return $"{targetId} refused the drop";
            }
            if (!target.PrepareForDragOperation(info) || !target.PerformDragOperation(info))
            {
                return $"{targetId} refused the drop";
            }
            target.ConcludeDragOperation(info);
            return "dropped";
        }

        static string Snapshot(string id, string file)
        {
            var view = Find(id);
            if (view == null)
            {
                return $"no such id: {id}";
            }
            var bitmap = view.BitmapImageRepForCachingDisplayInRect(view.Bounds);
            view.CacheDisplay(view.Bounds, bitmap);
            var path = Path.GetFullPath(file);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (var data = bitmap.Bitmap.Encode(SKEncodedImageFormat.Png, 100))
            using (var stream = File.Create(path))
            {
                data.SaveTo(stream);
            }
            return $"ok: {bitmap.Bitmap.Width}x{bitmap.Bitmap.Height} {path}";
        }

        #region Menus

        internal static string MenuName(NSMenuItem item) => item.Identifier ?? item.RuntimeAttributes?.Values.FirstOrDefault() ?? item.Title;
        static bool Hidden(NSMenuItem item) => item.Hidden || item.Menu?.Parent != null && Hidden(item.Menu.Parent);
        static bool Enabled(NSMenuItem item) => item.Validate() && (item.Menu?.Parent == null || Enabled(item.Menu.Parent));

        static NSMenuItem FindItem(NSMenu menu, string word)
        {
            var items = menu?.AllItems().Where(i => !i.IsSeparatorItem).ToList() ?? new List<NSMenuItem>();
            return items.FirstOrDefault(i => i.Identifier == word || i.RuntimeAttributes?.ContainsValue(word) == true) ?? items.FirstOrDefault(i => i.Title == word);
        }

        // A main-menu item (or, while a menu is popped up, one of its items): validated, then its action is sent; a submenu is listed.
        static string Menu(string word)
        {
            var item = FindItem(popUp, word) ?? FindItem(App.MainMenu, word);
            if (item == null)
            {
                return $"no such menu item: {word}";
            }
            if (Hidden(item))
            {
                return $"hidden: {word}";
            }
            if (!Enabled(item))
            {
                return $"disabled: {word}";
            }
            if (item.HasSubmenu)
            {
                return string.Join(Environment.NewLine, item.Submenu.Items.Where(i => !i.IsSeparatorItem && !i.Hidden).Select(Screen.MenuLine));
            }
            App.CurrentEvent = new NSEvent(NSEventType.LeftMouseUp, 0, App.KeyWindow);
            if (popUp != null && FindItem(popUp, word) == item)
            {
                popUpChosen = true;
            }
            return item.Perform() ? "ok" : $"nothing took {item.Action}";
        }

        internal static bool RunPopUpMenu(NSMenu menu)
        {
            var (outer, outerChosen) = (popUp, popUpChosen);
            (popUp, popUpChosen) = (menu, null);
            Console.WriteLine("menu popped up: " + string.Join(" | ", menu.Items.Where(i => !i.IsSeparatorItem && !i.Hidden).Select(i => i.Title)));
            try
            {
                MainLoop.Current?.Run(() => popUpChosen.HasValue, () => popUpChosen = false);
                return popUpChosen == true;
            }
            finally
            {
                (popUp, popUpChosen) = (outer, outerChosen);
            }
        }

        #endregion

        #region Panels

        internal static bool RunPanel(NSSavePanel running)
        {
            var (outer, outerAnswer) = (panel, panelAnswer);
            (panel, panelAnswer) = (running, null);
            try
            {
                App.RunModal(running, () => panelAnswer.HasValue, () => panelAnswer = false);
                return panelAnswer == true;
            }
            finally
            {
                running.OrderOut(null);
                (panel, panelAnswer) = (outer, outerAnswer);
            }
        }

        static string Choose(string path)
        {
            var why = panel == null ? "no panel is open" : panel.Choose(path);
            panelAnswer = why == null ? true : panelAnswer;
            return why ?? $"ok: {panel.Url.Path}";
        }

        static string Cancel()
        {
            if (popUp != null)
            {
                popUpChosen = false;
            }
            else if (panel != null)
            {
                panelAnswer = false;
            }
            else
            {
                return "nothing to cancel";
            }
            return "ok";
        }

        #endregion
    }
}
