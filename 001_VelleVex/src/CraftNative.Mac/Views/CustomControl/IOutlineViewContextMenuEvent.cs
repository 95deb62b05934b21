/*
 * Contract for supplying a context menu and selecting a row by index.
 */
using System;
using AppKit;

namespace CraftNative.Mac.Views.CustomControl
{
    public interface IOutlineViewContextMenuEvent
    {
        NSMenu getMenuList();
        void selectRow(nint index);
    }
}
