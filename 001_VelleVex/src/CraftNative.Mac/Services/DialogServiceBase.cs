using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using Foundation;
using MvvmCross.Core.ViewModels;

namespace CraftNative.Mac.Services
{
    // The windows a dialog service shows. A modal one runs until it is closed (the caller waits for its answer);
    // Dismiss closes the last one the same kind of service shows, whichever instance of it asks.
    public abstract class DialogServiceBase
    {
        static readonly Dictionary<Type, List<NSWindow>> shown = new Dictionary<Type, List<NSWindow>>();

        // The program's main window, as WindowManager keeps it.
        protected static NSWindow MainWindow => WindowManager.MainWindow;

        List<NSWindow> Shown => shown.TryGetValue(GetType(), out var list) ? list : shown[GetType()] = new List<NSWindow>();

        protected void ShowWindow(NSWindow window, bool modal = true)
        {
            Shown.Add(window);
            NSObject closing = null;
            closing = NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.WillCloseNotification, notification =>
            {
                NSNotificationCenter.DefaultCenter.RemoveObserver(closing);
                Shown.Remove(window);
                if (NSApplication.SharedApplication.ModalWindow == window)
                {
                    NSApplication.SharedApplication.StopModal();
                }
            }, window);
            if (!modal)
            {
                window.MakeKeyAndOrderFront(null);
                return;
            }
            NSApplication.SharedApplication.RunModalForWindow(window);
            if (window.IsVisible)
            {
                window.Close();
            }
        }

        // A window showing the view controller of the view model, titled as the view controller.
        protected static NSWindow DialogWindow(MvxViewModel viewModel)
        {
            return new WindowControllerBase("WindowBase", ViewUtil.CreateViewController(viewModel)).Window;
        }

        public void Dismiss()
        {
            Shown.LastOrDefault()?.Close();
        }
    }
}
