// Stand-in for Foundation's NSAttributedString (macOS host): text with ranged attributes, measured and drawn as AppKit does.
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CoreGraphics;

namespace Foundation
{
    public class NSAttributedString : NSObject
    {
        static readonly NSFont defaultFont = NSFont.SystemFontOfSize(12);
        internal readonly List<(string Key, NSObject Value, int Start, int Length)> Attributes = new List<(string, NSObject, int, int)>();

        public NSAttributedString(string str)
        {
            Value = str ?? "";
        }

        public string Value { get; protected set; }
        public nint Length => Value.Length;
        public CGSize Size => TextLayout.Size(this);
        public void DrawString(CGPoint point) => TextLayout.Draw(this, new CGRect(point, Size));
        public void DrawInRect(CGRect rect) => TextLayout.Draw(this, rect);
        internal NSObject AttributeAt(string key, int index) => Attributes.LastOrDefault(a => a.Key == key && index >= a.Start && index < a.Start + a.Length).Value;
        internal NSFont FontAt(int index) => AttributeAt(NSStringAttributeKey.Font, index) as NSFont ?? defaultFont;
        internal NSColor ColorAt(int index) => AttributeAt(NSStringAttributeKey.ForegroundColor, index) as NSColor ?? NSColor.Black;
        internal NSParagraphStyle ParagraphStyleAt(int index) => AttributeAt(NSStringAttributeKey.ParagraphStyle, index) as NSParagraphStyle;

        // Stretches of text whose font and colour stay the same.
        internal IEnumerable<(int Start, int Length, NSFont Font, NSColor Color)> Runs(int start, int length)
        {
            var runStart = start;
            for (var i = start; i <= start + length; i++)
            {
                if (i == start + length || i > runStart && (AttributeAt(NSStringAttributeKey.Font, i) != AttributeAt(NSStringAttributeKey.Font, runStart)
                    || AttributeAt(NSStringAttributeKey.ForegroundColor, i) != AttributeAt(NSStringAttributeKey.ForegroundColor, runStart)))
                {
                    if (i > runStart)
                    {
                        yield return (runStart, i - runStart, FontAt(runStart), ColorAt(runStart));
                    }
                    runStart = i;
                }
            }
        }

        public override string ToString() => Value;
    }

    public class NSMutableAttributedString : NSAttributedString
    {
        public NSMutableAttributedString(string str) : base(str)
        {
        }

        /// <summary>
        /// The range is stored unchecked, so a range reaching past the end is kept as it is, where
        /// Foundation raises an out-of-range exception.
        /// </summary>
        public void AddAttribute(NSString attributeName, NSObject value, NSRange range) =>
            Attributes.Add((attributeName, value, (int)range.Location, (int)range.Length));

        public void Append(NSAttributedString attrString)
        {
            var offset = Value.Length;
            Value += attrString.Value;
            Attributes.AddRange(attrString.Attributes.Select(a => (a.Key, a.Value, a.Start + offset, a.Length)));
        }
    }
}
