using CraftNative.Core.Services;
using CraftNative.Core.ViewModels;
using System;
using System.Collections.Generic;
using AppKit;
using CraftNative.Mac.Views.Windows;

namespace CraftNative.Mac.Services
{
    public class GeneralWindowService : IGeneralWindowService
    {
        Dictionary<Guid, NSWindow> WindowDictionary;

        public GeneralWindowService()
        {
            WindowDictionary = new Dictionary<Guid, NSWindow>();
        }

        public void Dismiss()
        {
            
        }

        public void Show(MvvmCross.Core.ViewModels.MvxViewModel viewmodel, float w, float h, string title = "")
        {
            
        }

        public void Show(MvvmCross.Core.ViewModels.MvxViewModel viewmodel, WindowTypes type, float w, float h, string title = "")
        {
            
        }
    }
}
