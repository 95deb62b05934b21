/*
 * Registers an empty toolbar view type with the native runtime, so that nib loading or native code
 * can create it through either constructor.
 */
using System;
using Foundation;
using CraftNative.Mac.Views.Base;

namespace CraftNative.Mac.Views
{
	[Register("ToolBarView")]
	public class ToolBarView : ViewBase
	{
		public ToolBarView(IntPtr handle) : base(handle)
		{
			Initialize();
		}

        [Export("initWithCoder:")]
        public ToolBarView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

		void Initialize()
        {
        }
	}
}
