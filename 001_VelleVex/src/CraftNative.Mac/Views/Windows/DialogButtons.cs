/*
 * Lays out a dialog's buttons in a row of fixed width, right-aligned in a host view, and reports
 * each press with its button.
 */
using System;
using System.Collections.Generic;
using AppKit;
using CoreGraphics;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Views.Windows
{
    static class DialogButtons
    {
        /// <summary>
        /// Every button is 90 points wide with 10 points between neighbours.
        /// </summary>
        const int Width = 90, Gap = 10;

        // One button per dialog button, from the view's right edge leftwards, identified "button0", "button1"...
        internal static void Add(NSView view, IEnumerable<BaseDialogButton> buttons, Action<BaseDialogButton> pressed)
        {
            var x = view.Bounds.Width;
            var index = 0;
            foreach (var item in buttons)
            {
                // For a 300-point-wide view and two buttons, the first sits at x 210 and the
                // second at x 110 (210 − 10 − 90).
                x -= Width;
                // Each button fills the view's full height; its title and enabled state come from
                // the dialog button and are not updated afterwards.
                var button = new NSButton { Frame = new CGRect(x, 0, Width, view.Bounds.Height), Title = item.BaseDialogButtonTitle, Identifier = "button" + index++, Enabled = item.IsEnabled };
                button.Activated += (sender, e) => pressed(item);
                view.AddSubview(button);
                x -= Gap;
            }
        }
    }
}
