// Stand-in for CoreAnimation's CALayer (macOS host): the backing layer's colours, border and corner, drawn under and over its view in a snapshot.
using System;
using CoreGraphics;
using Foundation;

namespace CoreAnimation
{
    public class CALayer : NSObject
    {
        public nfloat CornerRadius { get; set; }
        public nfloat BorderWidth { get; set; }
        public CGColor BorderColor { get; set; }
        public CGColor BackgroundColor { get; set; }
    }
}
