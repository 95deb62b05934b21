// Stand-in for AppKit's enumerations (macOS host): the values AppKit gives them.
using System;

namespace AppKit
{
    public enum NSCellStateValue : long
    {
        Mixed = -1,
        Off = 0,
        On = 1,
    }

    public enum NSButtonType : ulong
    {
        MomentaryLightButton = 0,
        PushOnPushOff = 1,
        Toggle = 2,
        Switch = 3,
        Radio = 4,
        MomentaryChange = 5,
        OnOff = 6,
        MomentaryPushIn = 7,
    }

    public enum NSModalResponse : long
    {
        OK = 1,
        Cancel = 0,
        Stop = -1000,
        Abort = -1001,
    }

    public enum NSApplicationTerminateReply : ulong
    {
        Cancel = 0,
        Now = 1,
        Later = 2,
    }

    /// <summary>
    /// Only these event types are defined; AppKit also has MouseMoved (5), RightMouseDragged (7),
    /// MouseEntered (8), MouseExited (9) and others, unnamed here.
    /// </summary>
    public enum NSEventType : ulong
    {
        LeftMouseDown = 1,
        LeftMouseUp = 2,
        RightMouseDown = 3,
        RightMouseUp = 4,
        LeftMouseDragged = 6,
        KeyDown = 10,
        KeyUp = 11,
    }

    [Flags]
    public enum NSEventMask : ulong
    {
        LeftMouseDown = 1 << 1,
        LeftMouseUp = 1 << 2,
        RightMouseDown = 1 << 3,
        RightMouseUp = 1 << 4,
        LeftMouseDragged = 1 << 6,
        KeyDown = 1 << 10,
        KeyUp = 1 << 11,
        AnyEvent = ulong.MaxValue,
    }

    [Flags]
    public enum NSEventModifierMask : ulong
    {
        AlphaShiftKeyMask = 1 << 16,
        ShiftKeyMask = 1 << 17,
        ControlKeyMask = 1 << 18,
        AlternateKeyMask = 1 << 19,
        CommandKeyMask = 1 << 20,
        NumericPadKeyMask = 1 << 21,
        FunctionKeyMask = 1 << 23,
        DeviceIndependentModifierFlagsMask = 0xffff0000,
    }

    [Flags]
    public enum NSDragOperation : ulong
    {
        None = 0,
        Copy = 1,
        Link = 2,
        Generic = 4,
        Private = 8,
        Move = 16,
        Delete = 32,
        Every = ulong.MaxValue,
    }

    [Flags]
    public enum NSViewResizingMask : ulong
    {
        NotSizable = 0,
        MinXMargin = 1,
        WidthSizable = 2,
        MaxXMargin = 4,
        MinYMargin = 8,
        HeightSizable = 16,
        MaxYMargin = 32,
    }

    public enum NSLayoutAttribute : long
    {
        NoAttribute = 0,
        Left = 1,
        Right = 2,
        Top = 3,
        Bottom = 4,
        Leading = 5,
        Trailing = 6,
        Width = 7,
        Height = 8,
        CenterX = 9,
        CenterY = 10,
    }

    public enum NSLayoutRelation : long
    {
        LessThanOrEqual = -1,
        Equal = 0,
        GreaterThanOrEqual = 1,
    }

    public enum NSBackgroundStyle : long
    {
        Light = 0,
        Dark = 1,
        Raised = 2,
        Lowered = 3,
    }

    public enum NSTableViewSelectionHighlightStyle : long
    {
        None = -1,
        Regular = 0,
        SourceList = 1,
    }

    public enum NSWindingRule : ulong
    {
        NonZero = 0,
        EvenOdd = 1,
    }

    public enum NSLineJoinStyle : ulong
    {
        Miter = 0,
        Round = 1,
        Bevel = 2,
    }

    public enum NSLineCapStyle : ulong
    {
        Butt = 0,
        Round = 1,
        Square = 2,
    }

    public enum NSLineBreakMode : ulong
    {
        ByWordWrapping = 0,
        CharWrapping = 1,
        Clipping = 2,
        TruncatingHead = 3,
        TruncatingTail = 4,
        TruncatingMiddle = 5,
    }

    public enum NSTextAlignment : ulong
    {
        Left = 0,
        Right = 1,
        Center = 2,
        Justified = 3,
        Natural = 4,
    }

    /// <summary>
    /// Only the first three compositing operations are defined; AppKit goes on from SourceIn (3).
    /// </summary>
    public enum NSCompositingOperation : ulong
    {
        Clear = 0,
        Copy = 1,
        SourceOver = 2,
    }

    public enum NSBitmapImageFileType : ulong
    {
        Tiff = 0,
        Bmp = 1,
        Gif = 2,
        Jpeg = 3,
        Png = 4,
        Jpeg2000 = 5,
    }

    /// <summary>
    /// AppKit has more font traits, such as FixedPitch and Condensed, that are not defined here.
    /// </summary>
    [Flags]
    public enum NSFontTraitMask : ulong
    {
        Italic = 1,
        Bold = 2,
        Unbold = 4,
        Unitalic = 0x01000000,
    }

    public enum NSPasteboardReadingOptions : ulong
    {
        AsData = 0,
        AsString = 1,
        AsPropertyList = 2,
        AsKeyedArchive = 4,
    }
}
