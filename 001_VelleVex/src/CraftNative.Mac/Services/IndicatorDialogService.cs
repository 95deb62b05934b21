/*
 * Builds a small panel with the message and shows it without blocking. ShowSynchronously wraps an
 * action between Show and Dismiss.
 */
using System;
using AppKit;
using CoreGraphics;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // A small window telling the user to wait, with its message ("indicatorMessage"); it stays until dismissed.
    public class IndicatorDialogService : DialogServiceBase, IIndicatorDialogService
    {
        public void Show(string message)
        {
            var window = new NSPanel();
            // The panel is 300 by 60 points with its origin at 0,0.
            window.SetFrame(new CGRect(0, 0, 300, 60), false);
            window.ContentView.AddSubview(new NSTextField { Frame = new CGRect(20, 20, 260, 20), StringValue = message ?? "", Editable = false, Identifier = "indicatorMessage" });
            // Not modal, so Show returns at once and the window stays until Dismiss.
            ShowWindow(window, false);
        }

        public void ShowSynchronously(string message, Action action)
        {
            Show(message);
            try
            {
                action();
            }
            finally
            {
                // Runs even if the action throws, and closes the last window any
                // IndicatorDialogService showed.
                Dismiss();
            }
        }
    }
}
