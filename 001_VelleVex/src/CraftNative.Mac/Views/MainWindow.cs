using System;
using AppKit;
using CraftNative.Core.Models;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using Foundation;
using MvvmCross.Mac.Views;
using ScanCanvas.Structures;

namespace CraftNative.Mac.Views
{
    // The main window's controller: the window of MainWindow.xib, into which the presenter puts MainViewController.
    [Register("MainWindowController")]
    public class MainWindowController : NSWindowController
    {
        public MainWindowController() : base("MainWindow")
        {
        }

        public new MainWindow Window => (MainWindow)base.Window;
    }

    // The key window of the canvas: the keys the main view controller's key monitor does not pass on (delete, F2, ...) go to MainViewModel.
    [Register("MainWindow")]
    public class MainWindow : NSWindow
    {
        public MainWindow(IntPtr handle) : base(handle)
        {
        }

        [Export("initWithCoder:")]
        public MainWindow(NSCoder coder) : base(coder)
        {
        }

        public override bool AcceptsFirstResponder() => true;

        public override void KeyDown(NSEvent theEvent) => Send(theEvent, true);

        public override void KeyUp(NSEvent theEvent) => Send(theEvent, false);

        void Send(NSEvent e, bool isDown)
        {
            var viewModel = (ContentViewController as MvxViewController)?.ViewModel as IKeyCapturableViewModel;
            if (viewModel == null || KeyCodeUtil.IsSpecifiedKeyCode(e.KeyCode))
            {
                return;
            }
            var keys = e.ModifierFlags;
            var args = new SCKeyEventArgs(KeyCodeConverter.ToSCKey(e.KeyCode), isDown, !isDown, keys.HasFlag(NSEventModifierMask.ShiftKeyMask),
                keys.HasFlag(NSEventModifierMask.CommandKeyMask), keys.HasFlag(NSEventModifierMask.AlternateKeyMask));
            if (isDown)
            {
                viewModel.ViewPreviewKeyDownHandler(this, args);
            }
            else
            {
                viewModel.ViewPreviewKeyUpHandler(this, args);
            }
        }
    }

    // The main window's delegate: closing it asks first whether the document may close; once it closes, the program ends without asking again.
    [Register("MainWindowDelegate")]
    public class MainWindowDelegate : NSWindowDelegate
    {
        public bool IsClosing { get; private set; }

        public override bool WindowShouldClose(NSObject sender)
        {
            IsClosing = ApplicationManager.Instance.CanClose();
            return IsClosing;
        }
    }
}
