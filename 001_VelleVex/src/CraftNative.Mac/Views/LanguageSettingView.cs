/*
 * Defines the view registered with the Objective-C runtime as LanguageSettingView; its
 * constructors serve native-handle and NSCoder creation, and it adds no behaviour.
 */
using System;

using Foundation;
using AppKit;
using CraftNative.Mac.Views.Base;

namespace CraftNative.Mac.Views
{
    [Register("LanguageSettingView")]
    public class LanguageSettingView : ViewBase
    {
        #region Constructors
        public LanguageSettingView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public LanguageSettingView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        void Initialize()
        {
        }
        #endregion
    }
}
