/*
 * Abstract view that fills the dirty rectangle with BackgroundColor after the base drawing.
 */
using System;
using AppKit;
using CoreGraphics;
using Foundation;

namespace CraftNative.Mac.Views.Base
{
	public abstract class ViewBase : NSView
	{
		public NSColor BackgroundColor { get; set; }

		public ViewBase(nint handle) : base(handle)
		{
		}

		public ViewBase(NSCoder coder) : base(coder)
		{
		}

		public override void DrawRect(CGRect dirtyRect)
		{
			base.DrawRect(dirtyRect);

			// When the colour is null, nothing is filled and only the base drawing shows.
			if(BackgroundColor != null)
			{
				BackgroundColor.SetFill();
				NSGraphics.RectFill(dirtyRect);
			}
		}
	}
}
