// Stand-in for AppKit's NSWindow, NSPanel, NSColorPanel, NSWindowDelegate and NSWindowController (macOS host): windows ordered front, key and main, first responders, closing, controllers loading their nib.
using System;
using System.Linq;
using CoreGraphics;
using Foundation;
using Xamarin.Mac.Host;

namespace AppKit
{
    public class NSWindow : NSResponder
    {
        static readonly NSString willClose = new NSString("NSWindowWillCloseNotification");
        CGRect frame;
        NSView contentView;
        NSViewController contentViewController;
        NSResponder firstResponder;
        string title = "";

        public NSWindow()
        {
        }

        public NSWindow(IntPtr handle) : base(handle)
        {
        }

        public NSWindow(NSCoder coder) : base(coder)
        {
        }

        public static NSString WillCloseNotification => willClose;

        public string Title
        {
            get => title;
            set => title = value ?? "";
        }

        public CGRect Frame => frame;
        public CGSize MinSize { get; set; }

        public bool IsVisible
        {
            get => NSApplication.SharedApplication.OrderedWindows.Contains(this);
            set
            {
                if (value)
                {
                    OrderFront(null);
                }
                else
                {
                    OrderOut(null);
                }
            }
        }

        public bool IsKeyWindow => NSApplication.SharedApplication.KeyWindow == this;
        internal virtual bool CanBecomeMainWindow => true;
        public NSWindowController WindowController { get; set; }
        public NSWindowDelegate Delegate { get; set; }
        public override NSResponder NextResponder => WindowController;
        public NSResponder FirstResponder => firstResponder ?? this;

        public NSView ContentView
        {
            get => contentView ??= new NSView(new CGRect(0, 0, frame.Width, frame.Height)) { RootWindow = this };
            set
            {
                var old = contentView;
                if (old != null)
                {
                    old.RootWindow = null;
                    if (IsVisible)
                    {
                        NSViewController.Disappear(old);
                    }
                }
                contentView = value;
                if (value != null)
                {
                    value.RemoveFromSuperview();
                    value.RootWindow = this;
                    value.Frame = new CGRect(0, 0, frame.Width, frame.Height);
                    if (IsVisible)
                    {
                        NSViewController.Appear(value);
                    }
                }
            }
        }

        // The window takes the size of the controller's view and shows it as its content.
        public NSViewController ContentViewController
        {
            get => contentViewController;
            set
            {
                contentViewController = value;
                if (value != null)
                {
                    var view = value.View;
                    frame.Size = view.Frame.Size;
                    ContentView = view;
                    Title = value.Title ?? Title;
                }
            }
        }

        /// <summary>
        /// The display argument is ignored here; in AppKit, true makes the window redraw its views.
        /// </summary>
        public void SetFrame(CGRect frameRect, bool display)
        {
            frame = frameRect;
            if (contentView != null)
            {
                contentView.Frame = new CGRect(0, 0, frameRect.Width, frameRect.Height);
                if (IsVisible)
                {
                    NSViewController.Layout(contentView.Tree().Select(v => v.ViewController).Where(c => c != null).ToList());
                }
            }
        }

        public CGRect ConvertRectFromScreen(CGRect aRect) => new CGRect(aRect.X - frame.X, aRect.Y - frame.Y, aRect.Width, aRect.Height);

        public bool MakeFirstResponder(NSResponder aResponder)
        {
            var target = aResponder ?? this;
            if (target == FirstResponder)
            {
                return true;
            }
            if (FirstResponder != this && !FirstResponder.ResignFirstResponder())
            {
                return false;
            }
            firstResponder = target == this || target.BecomeFirstResponder() ? target : null;
            return firstResponder == target;
        }

        public void EndEditingFor(NSObject anObject)
        {
            if (anObject == firstResponder)
            {
                firstResponder = null;
            }
        }

        public void OrderFront(NSObject sender) => NSApplication.SharedApplication.Order(this, false);
        public void MakeKeyAndOrderFront(NSObject sender) => NSApplication.SharedApplication.Order(this, true);
        public void OrderOut(NSObject sender) => NSApplication.SharedApplication.Unorder(this);

        // As the user's click on the close button: the delegate may refuse.
        public void PerformClose(NSObject sender)
        {
            if (Delegate?.WindowShouldClose(this) != false)
            {
                Close();
            }
        }

        public event EventHandler WillClose;

        public void Close()
        {
            var notification = new NSNotification(willClose, this);
            Delegate?.WillClose(notification);
            WillClose?.Invoke(this, EventArgs.Empty);
            NSNotificationCenter.DefaultCenter.PostNotification(notification);
            OrderOut(this);
        }
    }

    public class NSPanel : NSWindow
    {
        internal override bool CanBecomeMainWindow => false;
    }

    public class NSColorPanel : NSPanel
    {
        static NSColorPanel shared;
        public static bool SharedColorPanelExists => shared != null;
        public static NSColorPanel SharedColorPanel => shared ??= new NSColorPanel();
    }

    public class NSWindowDelegate : NSObject
    {
        public virtual bool WindowShouldClose(NSObject sender) => true;

        public virtual void WillClose(NSNotification notification)
        {
        }
    }

    public class NSWindowController : NSResponder
    {
        NSWindow window;
        NSViewController contentViewController;

        public NSWindowController()
        {
        }

        public NSWindowController(IntPtr handle) : base(handle)
        {
        }

        public NSWindowController(NSCoder coder) : base(coder)
        {
        }

        public NSWindowController(string windowNibName)
        {
            WindowNibName = windowNibName;
        }

        public string WindowNibName { get; }

        // Loaded from the nib on first use; a content view controller set before then is shown once the window exists.
        public NSWindow Window
        {
            get
            {
                if (window == null && WindowNibName != null)
                {
                    LoadWindow();
                    if (window != null)
                    {
                        if (contentViewController != null)
                        {
                            window.ContentViewController = contentViewController;
                        }
                        WindowDidLoad();
                    }
                }
                return window;
            }
            set
            {
                window = value;
                if (value != null)
                {
                    value.WindowController = this;
                }
            }
        }

        public NSViewController ContentViewController
        {
            get => window?.ContentViewController ?? contentViewController;
            set
            {
                contentViewController = value;
                if (window != null)
                {
                    window.ContentViewController = value;
                }
            }
        }

        public virtual void LoadWindow() => NibLoader.Load(WindowNibName, this);

        public virtual void WindowDidLoad()
        {
        }

        public virtual void ShowWindow(NSObject sender) => Window?.MakeKeyAndOrderFront(sender);
        public virtual void Close() => window?.Close();
    }
}
