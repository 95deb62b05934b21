/*
 * Header view whose title text and color are applied to its first NSTextField subview. Both
 * constructors call an empty Initialize.
 */
using System;
using AppKit;
using Foundation;
using ImageIO;

namespace CraftNative.Mac.Views.Cell
{
    [Register ("ShapeHeaderView")]
    public class ShapeHeaderView : NSView
    {
        public ShapeHeaderView (IntPtr handle) : base (handle) 
        {
            Initialize();
        }

        [Export("initWithCoder:")]
        public ShapeHeaderView(NSCoder coder) : base (coder)
        {
            Initialize();
        }

        void Initialize()
        {
            
        }

        /// <summary>
        /// Walks Subviews in order and changes only the first NSTextField found. With no text
        /// field, the call does nothing. SetTextColor searches the same way, so both methods target
        /// the same label.
        /// </summary>
        public void SetTitle(string title)
        {
            foreach(var v in Subviews)
            {
                if (v is NSTextField)
                {
                    ((NSTextField)v).StringValue = title;
                    break;
                }
            }
        }

        public void SetTextColor(NSColor color)
        {
            foreach(var v in Subviews)
            {
                if(v is NSTextField)
                {
                    ((NSTextField)v).TextColor = color;
                    break;
                }
            }
        }
    }
}
