/*
 * Defines a plain NSView registered as WeedingBoxView; both constructors only call an empty
 * Initialize, so it draws nothing and handles no events.
 */
using System;

using Foundation;
using AppKit;
using ScanCanvas.Geometry;
using ScanCanvas.Geometry.UnitConverter;
using ScanCanvas.Geometry.Graph;

namespace CraftNative.Mac.Views
{
    [Register("WeedingBoxView")]
    public class WeedingBoxView : NSView
    {
        #region Constructors
        public WeedingBoxView(IntPtr handle) : base(handle)
        {
            this.Initialize();
        }

        [Export("initWithCoder:")]
        public WeedingBoxView(NSCoder coder) : base(coder)
        {
            this.Initialize();
        }

        void Initialize()
        {
        }
        #endregion
    }
}
