// Stand-in for AppKit's controls (macOS host): NSControl and its cells, NSButton, NSTextField, NSSecureTextField, NSImageView and NSTextView keep their values and send their actions.
using System;
using System.Globalization;
using CoreGraphics;
using Foundation;
using ObjCRuntime;
using Xamarin.Mac.Host;

namespace AppKit
{
    public class NSCell : NSObject
    {
        NSAttributedString attributed;

        public NSCell()
        {
        }

        public NSCell(IntPtr handle) : base(handle)
        {
        }

        public string StringValue { get; set; } = "";
        public string Title { get; set; } = "";
        public NSImage Image { get; set; }
        public bool Enabled { get; set; } = true;
        public NSCellStateValue State { get; set; }
        public NSFont Font { get; set; }
        public NSTextAlignment Alignment { get; set; }

        public NSAttributedString AttributedStringValue
        {
            get
            {
                if (attributed != null && attributed.Value == StringValue)
                {
                    return attributed;
                }
                var text = new NSMutableAttributedString(StringValue);
                text.AddAttribute(NSStringAttributeKey.Font, Font ?? NSFont.SystemFontOfSize(NSFont.SystemFontSize), new NSRange(0, text.Length));
                text.AddAttribute(NSStringAttributeKey.ForegroundColor, (this as NSTextFieldCell)?.TextColor ?? NSColor.ControlText, new NSRange(0, text.Length));
                return text;
            }
            set
            {
                attributed = value;
                StringValue = value?.Value ?? "";
            }
        }

        public virtual CGRect DrawingRectForBounds(CGRect theRect) => theRect;
        public virtual CGRect TitleRectForBounds(CGRect theRect) => theRect;
        public virtual CGRect ImageRectForBounds(CGRect theRect) => theRect;
        public virtual void DrawWithFrame(CGRect cellFrame, NSView inView) => DrawInteriorWithFrame(cellFrame, inView);

        /// <summary>
        /// Draws nothing in this stub, while AppKit's NSCell draws its title or image within the
        /// frame.
        /// </summary>
        public virtual void DrawInteriorWithFrame(CGRect cellFrame, NSView inView)
        {
        }
    }

    public class NSButtonCell : NSCell
    {
        public NSButtonCell()
        {
        }

        public NSButtonCell(IntPtr handle) : base(handle)
        {
        }

        public nint HighlightsBy { get; set; }
    }

    public class NSTextFieldCell : NSCell
    {
        public NSTextFieldCell()
        {
        }

        public NSTextFieldCell(IntPtr handle) : base(handle)
        {
        }

        public NSColor BackgroundColor { get; set; } = NSColor.White;
        public NSColor TextColor { get; set; }
    }

    public class NSControl : NSView
    {
        // The action that tells the Activated event's handlers: a control with handlers has no other action.
        internal static readonly Selector Activation = new Selector("activated:");
        NSCell cell;
        EventHandler activated;

        public NSControl()
        {
        }

        public NSControl(IntPtr handle) : base(handle)
        {
        }

        public NSControl(NSCoder coder) : base(coder)
        {
        }

        public NSCell Cell
        {
            get => cell ??= CreateCell();
            set => cell = value;
        }

        internal virtual NSCell CreateCell() => new NSCell();
        public nint Tag { get; set; }
        public Selector Action { get; set; }
        public NSObject Target { get; set; }

        public virtual bool Enabled
        {
            get => Cell.Enabled;
            set => Cell.Enabled = value;
        }

        public virtual string StringValue
        {
            get => Cell.StringValue;
            set => Cell.StringValue = value ?? "";
        }

        public virtual double DoubleValue
        {
            get => double.TryParse(StringValue, NumberStyles.Float, CultureInfo.InvariantCulture, out var value) ? value : 0;
            set => StringValue = value.ToString(CultureInfo.InvariantCulture);
        }

        public virtual int IntValue
        {
            get => (int)DoubleValue;
            set => StringValue = value.ToString(CultureInfo.InvariantCulture);
        }

        public NSTextAlignment Alignment
        {
            get => Cell.Alignment;
            set => Cell.Alignment = value;
        }

        public event EventHandler Activated
        {
            add
            {
                activated += value;
                (Action, Target) = (Activation, null);
            }
            remove => activated -= value;
        }

        public bool SendAction(Selector theAction, NSObject theTarget)
        {
            if (theAction != Activation)
            {
                return NSApplication.SharedApplication.SendAction(theAction, theTarget, this);
            }
            activated?.Invoke(this, EventArgs.Empty);
            return activated != null;
        }

        internal bool PerformAction() => XibBinding.SendTarget(this) || Action != null && SendAction(Action, Target);
        public override void DrawRect(CGRect dirtyRect) => Cell.DrawWithFrame(Bounds, this);
    }

    public class NSButton : NSControl
    {
        public NSButton()
        {
        }

        public NSButton(IntPtr handle) : base(handle)
        {
        }

        public NSButton(NSCoder coder) : base(coder)
        {
        }

        internal override NSCell CreateCell() => new NSButtonCell();
        internal NSButtonType ButtonType { get; private set; } = NSButtonType.MomentaryPushIn;
        internal bool Toggles => ButtonType != NSButtonType.MomentaryPushIn && ButtonType != NSButtonType.MomentaryChange && ButtonType != NSButtonType.MomentaryLightButton;
        public void SetButtonType(NSButtonType aType) => ButtonType = aType;

        public new NSButtonCell Cell
        {
            get => (NSButtonCell)base.Cell;
            set => base.Cell = value;
        }

        public string Title
        {
            get => Cell.Title;
            set => Cell.Title = value ?? "";
        }

        public NSImage Image
        {
            get => Cell.Image;
            set => Cell.Image = value;
        }

        public NSCellStateValue State
        {
            get => Cell.State;
            set => Cell.State = value;
        }

        // A click: a toggling button changes its state, then the action is sent.
        public virtual void PerformClick(NSObject sender)
        {
            if (Toggles)
            {
                State = ButtonType == NSButtonType.Radio || State != NSCellStateValue.On ? NSCellStateValue.On : NSCellStateValue.Off;
            }
            PerformAction();
        }
    }

    public class NSTextField : NSControl
    {
        public NSTextField()
        {
        }

        public NSTextField(IntPtr handle) : base(handle)
        {
        }

        public NSTextField(NSCoder coder) : base(coder)
        {
        }

        internal override NSCell CreateCell() => new NSTextFieldCell();
        public bool Editable { get; set; } = true;
        public bool Selectable { get; set; } = true;
        public NSTextFieldDelegate Delegate { get; set; }
        public event EventHandler EditingBegan;
        public event EventHandler Changed;
        public event EventHandler EditingEnded;
        public override bool AcceptsFirstResponder() => Enabled && (Editable || Selectable);

        public NSColor TextColor
        {
            get => (Cell as NSTextFieldCell)?.TextColor;
            set => ((NSTextFieldCell)Cell).TextColor = value;
        }

        // The user typed: editing begins, the value changes and editing ends, as AppKit tells them.
        internal void TypeText(string text)
        {
            Tell("NSControlTextDidBeginEditingNotification", EditingBegan, d => d.EditingBegan);
            StringValue = text;
            Tell("NSControlTextDidChangeNotification", Changed, d => d.Changed);
            Tell("NSControlTextDidEndEditingNotification", EditingEnded, d => d.EditingEnded);
        }

        /// <summary>
        /// Here the Delegate and the event handlers are both told. In Xamarin.Mac these events are
        /// raised through a delegate that the control installs itself, so a Delegate and these
        /// events cannot both be in use there.
        /// </summary>
        void Tell(string name, EventHandler handlers, Func<NSTextFieldDelegate, Action<NSNotification>> method)
        {
            var notification = new NSNotification(name, this);
            if (Delegate != null)
            {
                method(Delegate)(notification);
            }
            handlers?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotification(notification);
        }
    }

    /// <summary>
    /// In this stub it acts as a plain NSTextField, while AppKit's secure field shows bullets in
    /// place of the typed characters.
    /// </summary>
    public class NSSecureTextField : NSTextField
    {
    }

    public class NSTextFieldDelegate : NSObject
    {
        public virtual void EditingBegan(NSNotification notification)
        {
        }

        public virtual void Changed(NSNotification notification)
        {
        }

        public virtual void EditingEnded(NSNotification notification)
        {
        }
    }

    public class NSImageView : NSControl
    {
        public NSImage Image
        {
            get => Cell.Image;
            set => Cell.Image = value;
        }
    }

    public class NSTextView : NSView
    {
        public string Value { get; set; } = "";

        public event EventHandler TextDidChange;

        public event EventHandler TextDidEndEditing;

        public override bool AcceptsFirstResponder() => true;

        internal void TypeText(string text)
        {
            Value = text;
            TextDidChange?.Invoke(this, EventArgs.Empty);
            TextDidEndEditing?.Invoke(this, EventArgs.Empty);
        }
    }
}
