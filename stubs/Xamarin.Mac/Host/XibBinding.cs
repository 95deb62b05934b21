// Stand-in for Cocoa bindings made in a xib (macOS host): a control shows a bound key's value, follows its changes, and gives the user's changes back.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using Foundation;
using ObjCRuntime;

namespace Xamarin.Mac.Host
{
    sealed class XibBinding
    {
        XibBinding(NSObject view, string name, NSObject target, string keyPath, Dictionary<string, string> options)
        {
            View = view;
            Name = name;
            Target = target;
            KeyPath = keyPath;
            options.TryGetValue("NSValueTransformerName", out var transformer);
            Transformer = transformer;
            options.TryGetValue("NSSelectorName", out var selector);
            Selector = selector;
        }

        internal string Name { get; }
        NSObject View { get; }
        NSObject Target { get; }
        string KeyPath { get; }
        string Transformer { get; }
        string Selector { get; }

        // Binds a view's binding name (value, title, enabled, hidden, image, toolTip, selectedIndex, content, target) to a key path of the target.
        internal static void Bind(NSObject view, string name, NSObject target, string keyPath, Dictionary<string, string> options)
        {
            if (target == null)
            {
                NibLoader.Warn($"binding {name} of a {view.GetType().Name} has no destination");
                return;
            }
            var binding = new XibBinding(view, name, target, keyPath, options);
            (view.XibBindings ??= new List<XibBinding>()).Add(binding);
            if (name != "target")
            {
                // Only the first key of the path is observed, or arrangedObjects for an array
                // controller. A change further along a dotted path therefore shows only once that
                // first key changes, whereas Cocoa bindings observe the whole key path.
                var key = target is NSArrayController ? "arrangedObjects" : keyPath.Split('.').First(k => k != "self");
                target.Observe(key, binding.Show);
                binding.Show();
            }
        }

        static bool Truth(object value) => value is bool b ? b : value is NSNumber n ? n.DoubleValue != 0 : value is IConvertible c && !(value is string) ? Convert.ToDouble(c) != 0 : value != null;
        /// <summary>
        /// Only these three transformer names have any effect; any other name passes the value
        /// through unchanged, whereas Cocoa looks up the NSValueTransformer registered under that
        /// name.
        /// </summary>
        object Transform(object value) => Transformer == "NSNegateBoolean" ? !Truth(value) : Transformer == "NSIsNil" ? value == null : Transformer == "NSIsNotNil" ? value != null : value;

        void Show()
        {
            object value;
            try
            {
                value = Target is NSArrayController ? Target : Transform(Registrar.GetValue(Target, KeyPath));
            }
            catch (Exception e)
            {
                NibLoader.Warn($"binding {Name} to {KeyPath}: {e.Message}");
                return;
            }
            var text = value?.ToString() ?? "";
            switch (Name)
            {
                case "value" when View is NSPopUpButton popUp:
                    popUp.SelectItem(popUp.Menu.Items.FirstOrDefault(i => i.Title == text));
                    break;
                case "value" when View is NSButton button:
                    button.State = value is NSCellStateValue state ? state : Truth(value) ? NSCellStateValue.On : NSCellStateValue.Off;
                    break;
                case "value" when View is NSImageView imageView:
                    imageView.Image = value as NSImage;
                    break;
                case "value" when View is NSControl control:
                    control.StringValue = text;
                    break;
                case "selectedIndex" when View is NSPopUpButton popUp:
                    popUp.SelectItem(Convert.ToInt32(value ?? -1));
                    break;
                case "content" when View is NSTableView table:
                    table.Content = value as NSArrayController;
                    table.ReloadData();
                    break;
                case "title":
                case "toolTip":
                    Registrar.FindKey(View.GetType(), Name, true)?.SetValue(View, text);
                    break;
                case "enabled":
                case "hidden":
                    Registrar.FindKey(View.GetType(), Name, true)?.SetValue(View, Truth(value));
                    break;
                case "image":
                    Registrar.FindKey(View.GetType(), Name, true)?.SetValue(View, value as NSImage);
                    break;
            }
        }

        // The user changed a bound control: the value goes back to the bound key.
        internal static void Push(NSObject view, string name, object value)
        {
            foreach (var binding in view.XibBindings?.Where(b => b.Name == name) ?? Enumerable.Empty<XibBinding>())
            {
                try
                {
                    Registrar.SetValue(binding.Target, binding.KeyPath, binding.Transformer == "NSNegateBoolean" ? !Truth(value) : value);
                }
                catch (Exception e)
                {
                    Console.WriteLine($"error: binding {name} to {binding.KeyPath}: {e.Message}");
                }
            }
        }

        // A target binding sends its selector to the bound object instead of the control's action.
        internal static bool SendTarget(NSObject view)
        {
            var binding = view.XibBindings?.FirstOrDefault(b => b.Name == "target" && b.Selector != null);
            if (binding == null)
            {
                return false;
            }
            Registrar.Send(Registrar.GetValue(binding.Target, binding.KeyPath), binding.Selector, view);
            return true;
        }
    }
}
