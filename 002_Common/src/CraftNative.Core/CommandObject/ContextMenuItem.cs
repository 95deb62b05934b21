/*
 * Holds one context menu entry: a command entry, a submenu built from given children, or a
 * separator made by Separator. Every entry has a non-null Children collection.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BCL.Core.Interface;

namespace CraftNative.Core.CommandObject
{
    // An entry of a context menu: a command with its title, a submenu of entries, or a separator.
    public class ContextMenuItem : IContextMenuItemContext
    {
        public ContextMenuItem(string displayName, ICommand command, bool isChecked = false)
        {
            DisplayName = displayName;
            Command = command;
            IsChecked = isChecked;
        }

        public ContextMenuItem(string displayName, IEnumerable<IContextMenuItemContext> children)
        {
            DisplayName = displayName;
            Children = new ObservableCollection<IContextMenuItemContext>(children);
        }

        /// <summary>
        /// Each read creates a new separator. The cast chooses the command constructor, so the name
        /// and command are both null.
        /// </summary>
        public static ContextMenuItem Separator => new ContextMenuItem(null, (ICommand)null) { IsSeparator = true };

        public string DisplayName { get; }

        public bool IsSeparator { get; private set; }

        public bool IsChecked { get; }

        public ICommand Command { get; }

        /// <summary>
        /// Command entries keep this empty collection; the submenu constructor replaces it with a
        /// copy of the given children.
        /// </summary>
        public ObservableCollection<IContextMenuItemContext> Children { get; } = new ObservableCollection<IContextMenuItemContext>();
    }
}
