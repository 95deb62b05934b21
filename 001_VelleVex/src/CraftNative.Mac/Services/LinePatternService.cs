/*
 * Converts core dash patterns to nfloat arrays and draws a pattern as a 12-point-high sample line.
 * Even indexes are dashes and odd indexes are gaps, and the pattern repeats until it reaches the
 * image width.
 */
using System;
using System.Linq;
using AppKit;
using CoreGraphics;
using CraftNative.Core.Services;

namespace CraftNative.Mac.Services
{
    // Dash patterns as the Mac draws them (nfloat lengths: a line, then a gap, repeated), and their images for the pattern lists.
    public class LinePatternService : LinePatternServiceBase
    {
        const int ImageHeight = 12;

        /// <summary>
        /// A null pattern stays null.
        /// </summary>
        protected override object ConvertPatternToNative(double[] pattern) => pattern?.Select(length => (nfloat)length).ToArray();

        public static NSImage DrawLinePatternToImage(nfloat[] pattern, double width)
        {
            var image = new NSImage(new CGSize(width, ImageHeight));
            image.LockFocus();
            NSColor.Black.SetStroke();
            var path = new NSBezierPath();
            var period = pattern.Sum(length => (double)length);
            var x = 0.0;
            do
            {
                for (var i = 0; i < pattern.Length; i += 2)
                {
                    // A dash starts at the current period's offset plus every length before it.
                    // With {4, 2} and width 10, the dashes run from 0 to 4 and from 6 to 10, and
                    // then x reaches 12 and the loop stops.
                    var start = x + pattern.Take(i).Sum(length => (double)length);
                    // Both ends are clamped to the width, so the last dash never leaves the image.
                    path.MoveTo(new CGPoint(Math.Min(start, width), ImageHeight / 2));
                    path.LineTo(new CGPoint(Math.Min(start + pattern[i], width), ImageHeight / 2));
                }
                x += period;
            }
            while (period > 0 && x < width);
            path.Stroke();
            image.UnlockFocus();
            return image;
        }
    }
}
