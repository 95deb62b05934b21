/*
 * Opens view models in dialog windows and records each open window under a new Guid until it
 * closes, so that Dismiss can close every window still open. A WillClose handler removes the
 * entry, so windows the user closes also leave the dictionary.
 */
using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CraftNative.Mac.Views.Windows;
using CoreGraphics;

namespace CraftNative.Mac.Services
{
    public class GeneralWindowService : DialogServiceBase, IGeneralWindowService
    {
        Dictionary<Guid, NSWindow> WindowDictionary;

        public GeneralWindowService()
        {
            WindowDictionary = new Dictionary<Guid, NSWindow>();
        }

        public void Dismiss()
        {
            // Copies the values first, because each Close raises WillClose, which removes entries
            // from the dictionary while it is being iterated.
            foreach (var window in WindowDictionary.Values.ToList())
            {
                window.Close();
            }
            WindowDictionary.Clear();
        }

        public void Show(MvvmCross.Core.ViewModels.MvxViewModel viewmodel, float w, float h, string title = "")
        {
            Show(viewmodel, WindowTypes.Modeless, w, h, title);
        }

        public void Show(MvvmCross.Core.ViewModels.MvxViewModel viewmodel, WindowTypes type, float w, float h, string title = "")
        {
            var window = DialogWindow(viewmodel);
            // Only the size changes; the window keeps its current origin. An empty title keeps the
            // window's own title.
            window.SetFrame(new CGRect(window.Frame.Location, new CGSize(w, h)), true);
            window.Title = string.IsNullOrEmpty(title) ? window.Title : title;
            var id = Guid.NewGuid();
            WindowDictionary[id] = window;
            window.WillClose += (sender, e) => WindowDictionary.Remove(id);
            ShowWindow(window, type == WindowTypes.Modal);
        }
    }
}
