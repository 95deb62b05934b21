// Stand-in for AppKit's NSMenu, NSMenuItem, NSMenuDelegate and NSPopUpButton (macOS host): menus keep their items, validate and send their actions; a popped-up menu waits for the user's choice.
using System;
using System.Collections.Generic;
using System.Linq;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Xamarin.Mac.Host;

namespace AppKit
{
    /// <summary>
    /// An item belongs to at most one menu: adding it takes it out of its old menu, and a submenu
    /// keeps a link back to the item that holds it. Validate decides enabling through the responder
    /// chain, and Perform sends the action, except for items given an Activated handler, which call
    /// that handler directly. A pop-up button counts its chosen item as chosen only while that item
    /// is still in the button's menu.
    /// </summary>
    public class NSMenu : NSObject
    {
        readonly List<NSMenuItem> items = new List<NSMenuItem>();
        public string Title { get; set; } = "";
        public bool AutoEnablesItems { get; set; } = true;
        public NSMenuDelegate Delegate { get; set; }
        public NSMenuItem[] Items => items.ToArray();
        public nint Count => items.Count;

        // The item whose submenu this is.
        internal NSMenuItem Parent { get; set; }
        public NSMenuItem ItemAt(nint index) => index >= 0 && index < items.Count ? items[(int)index] : null;
        public NSMenuItem ItemWithTag(nint tag) => items.FirstOrDefault(i => i.Tag == tag);
        internal IEnumerable<NSMenuItem> AllItems() => items.SelectMany(i => new[] { i }.Concat(i.Submenu?.AllItems() ?? new NSMenuItem[0]));

        public void AddItem(NSMenuItem newItem)
        {
            newItem.Menu?.items.Remove(newItem);
            items.Add(newItem);
            newItem.Menu = this;
        }

        public void RemoveItemAt(nint index)
        {
            items[(int)index].Menu = null;
            items.RemoveAt((int)index);
        }

        public void RemoveAllItems()
        {
            items.ForEach(i => i.Menu = null);
            items.Clear();
        }

        // Shows the menu and waits for the user's choice ("menu <title>") or "cancel"; true when an item was chosen.
        public bool PopUpMenu(NSMenuItem positionedItem, CGPoint location, NSView view)
        {
            Delegate?.MenuWillOpen(this);
            try
            {
                return UserActions.RunPopUpMenu(this);
            }
            finally
            {
                Delegate?.MenuDidClose(this);
            }
        }
    }

    public class NSMenuItem : NSObject
    {
        NSMenu submenu;
        EventHandler activated;

        public NSMenuItem()
        {
        }

        public NSMenuItem(string title)
        {
            Title = title;
        }

        public NSMenuItem(string title, string charCode, EventHandler handler)
        {
            (Title, KeyEquivalent) = (title, charCode);
            Activated += handler;
        }

        public NSMenuItem(IntPtr handle) : base(handle)
        {
        }

        public NSMenuItem(NSCoder coder) : base(coder)
        {
        }

        public static NSMenuItem SeparatorItem => new NSMenuItem { IsSeparatorItem = true };
        public bool IsSeparatorItem { get; internal set; }
        public string Title { get; set; } = "";
        public NSAttributedString AttributedTitle { get; set; }
        public NSImage Image { get; set; }
        public string ToolTip { get; set; }
        public string Identifier { get; set; }
        public bool Enabled { get; set; } = true;
        public bool Hidden { get; set; }
        public NSCellStateValue State { get; set; }
        public nint Tag { get; set; }
        public string KeyEquivalent { get; set; } = "";
        public NSEventModifierMask KeyEquivalentModifierMask { get; set; } = NSEventModifierMask.CommandKeyMask;
        public NSObject Target { get; set; }
        public Selector Action { get; set; }
        public NSMenu Menu { get; internal set; }
        public bool HasSubmenu => submenu != null;

        public NSMenu Submenu
        {
            get => submenu;
            set
            {
                if (submenu != null)
                {
                    submenu.Parent = null;
                }
                submenu = value;
                if (value != null)
                {
                    value.Parent = this;
                }
            }
        }

        public event EventHandler Activated
        {
            add
            {
                activated += value;
                (Action, Target) = (NSControl.Activation, null);
            }
            remove => activated -= value;
        }

        // Enabled as AppKit's automatic enabling finds it: a target takes the action (in a modal session only one that works there) and its validateMenuItem: agrees.
        internal bool Validate()
        {
            if (IsSeparatorItem || Menu?.AutoEnablesItems == false || HasSubmenu || Action == NSControl.Activation)
            {
                return Enabled && !IsSeparatorItem;
            }
            var app = NSApplication.SharedApplication;
            var target = app.TargetForAction(Action, Target);
            var modal = app.ModalWindow;
            if (target == null || modal != null && !(target == modal || target == modal.Delegate || target == modal.WindowController || (target as NSView)?.Window == modal
                || target is NSViewController controller && controller.IsViewLoaded && controller.View.Window == modal
                || Registrar.FindKey(target.GetType(), "worksWhenModal", false)?.GetValue(target) is true))
            {
                return false;
            }
            return !Registrar.Responds(target, "validateMenuItem:") || (bool)Registrar.Send(target, "validateMenuItem:", this);
        }

        // Sends the item's action as a menu does when the item is chosen.
        internal bool Perform()
        {
            if (Action != NSControl.Activation)
            {
                return NSApplication.SharedApplication.SendAction(Action, Target, this);
            }
            activated?.Invoke(this, EventArgs.Empty);
            return activated != null;
        }
    }

    public class NSMenuDelegate : NSObject
    {
        public virtual void MenuWillOpen(NSMenu menu)
        {
        }

        public virtual void MenuDidClose(NSMenu menu)
        {
        }

        public virtual void MenuWillHighlightItem(NSMenu menu, NSMenuItem item)
        {
        }
    }

    public class NSPopUpButton : NSButton
    {
        NSMenu menu = new NSMenu();
        NSMenuItem selected;

        public NSPopUpButton()
        {
        }

        public NSPopUpButton(IntPtr handle) : base(handle)
        {
        }

        public nint ItemCount => menu.Count;
        public NSMenuItem SelectedItem => selected?.Menu == menu ? selected : null;
        public nint IndexOfSelectedItem => Array.IndexOf(menu.Items, SelectedItem);
        public string TitleOfSelectedItem => SelectedItem?.Title;
        public NSMenuItem ItemAtIndex(nint index) => menu.ItemAt(index);
        public void SelectItem(nint index) => selected = menu.ItemAt(index);
        public void SelectItem(NSMenuItem item) => selected = item;
        public void SelectItem(string title) => selected = menu.Items.FirstOrDefault(i => i.Title == title);
        public void AddItems(string[] itemTitles) => Array.ForEach(itemTitles, AddItem);

        // A new menu starts with its first item chosen.
        public NSMenu Menu
        {
            get => menu;
            set
            {
                menu = value ?? new NSMenu();
                selected = menu.ItemAt(0);
            }
        }

        /// <summary>
        /// A title already present is added again, unlike AppKit, which first removes the item with
        /// that title.
        /// </summary>
        public void AddItem(string title)
        {
            menu.AddItem(new NSMenuItem(title));
            selected = SelectedItem ?? menu.ItemAt(0);
        }

        public void RemoveItem(nint index)
        {
            menu.RemoveItemAt(index);
            selected = SelectedItem ?? menu.ItemAt(0);
        }

        public void RemoveAllItems() => menu.RemoveAllItems();
    }
}
