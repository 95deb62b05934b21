// Stand-in for AppKit's NSApplication, NSApplicationDelegate, NSRunningApplication and NSWorkspace (macOS host): the app delegate's life cycle, the window list, modal loops, action sending and termination.
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Foundation;
using ObjCRuntime;
using Xamarin.Mac.Host;

namespace AppKit
{
    public class NSApplication : NSResponder
    {
        static NSApplication shared;
        readonly List<NSWindow> ordered = new List<NSWindow>();
        NSWindow keyWindow;
        NSWindow mainWindow;
        public static NSApplication SharedApplication => shared ??= new NSApplication();
        public NSApplicationDelegate Delegate { get; set; }
        public NSMenu MainMenu { get; set; }
        public NSEvent CurrentEvent { get; internal set; }
        public NSWindow ModalWindow { get; private set; }
        public NSWindow KeyWindow => keyWindow != null && ordered.Contains(keyWindow) ? keyWindow : null;
        public NSWindow MainWindow => mainWindow != null && ordered.Contains(mainWindow) ? mainWindow : null;

        // The visible windows, front to back.
        public NSWindow[] Windows => ordered.ToArray();
        internal IReadOnlyList<NSWindow> OrderedWindows => ordered;

        // Makes this thread the one main thread, with its synchronization context.
        public static void Init()
        {
            // A Mac always has a user locale; a machine without one (LANG=C) gets macOS's default.
            if (CultureInfo.CurrentCulture.Name == "")
            {
                CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = new CultureInfo("en-US");
            }
            MainLoop.Install();
            _ = SharedApplication;
        }

        // Starts the [Register("AppDelegate")] class, loads MainMenu.xib, launches, then runs the event loop on the user's actions.
        public static void Main(string[] args)
        {
            Init();
            var app = SharedApplication;
            var type = (Assembly.GetEntryAssembly()?.GetTypes() ?? new Type[0])
                .FirstOrDefault(t => typeof(NSApplicationDelegate).IsAssignableFrom(t) && t.GetCustomAttribute<RegisterAttribute>()?.Name == "AppDelegate")
                ?? throw new InvalidOperationException("no [Register(\"AppDelegate\")] NSApplicationDelegate in the program");
            app.Delegate = (NSApplicationDelegate)Activator.CreateInstance(type);
            var nib = NibLoader.Exists("MainMenu") ? NibLoader.Load("MainMenu", app, app.Delegate) : null;
            app.MainMenu = nib?.TopLevel.OfType<NSMenu>().FirstOrDefault() ?? new NSMenu();
            // The delegate gets AwakeFromNib here even when no nib made it; AppKit sends it only
            // to objects loaded from a nib.
            if (nib == null || !nib.Created.Contains(app.Delegate))
            {
                app.Delegate.AwakeFromNib();
            }
            app.Delegate.DidFinishLaunching(new NSNotification("NSApplicationDidFinishLaunchingNotification", app));
            UserActions.Start();
            MainLoop.Current.Run(() => false, () => app.Terminate(app));
        }

        [Export("terminate:")]
        public void Terminate(NSObject sender)
        {
            var reply = Delegate?.ApplicationShouldTerminate(this) ?? NSApplicationTerminateReply.Now;
            // Later is handled like Cancel in this stub; AppKit instead keeps waiting until the
            // app calls ReplyToApplicationShouldTerminate.
            if (reply != NSApplicationTerminateReply.Now)
            {
                Console.WriteLine("terminate cancelled by the app");
                return;
            }
            Delegate?.WillTerminate(new NSNotification("NSApplicationWillTerminateNotification", this));
            Console.Out.Flush();
            Environment.Exit(0);
        }

        // Runs a nested loop on the user's actions until the modal session is stopped; the end of input aborts it.
        public nint RunModalForWindow(NSWindow theWindow)
        {
            var session = new ModalSession();
            sessions.Push(session);
            Console.WriteLine($"modal window: {theWindow.Title}");
            try
            {
                RunModal(theWindow, () => session.Code.HasValue, AbortModal);
                return session.Code ?? (nint)(long)NSModalResponse.Abort;
            }
            finally
            {
                sessions.Pop();
            }
        }

        internal void RunModal(NSWindow window, Func<bool> done, Action atEnd)
        {
            var previous = ModalWindow;
            ModalWindow = window;
            window.MakeKeyAndOrderFront(this);
            try
            {
                MainLoop.Current?.RunModal(done, atEnd);
            }
            finally
            {
                ModalWindow = previous;
            }
        }

        readonly Stack<ModalSession> sessions = new Stack<ModalSession>();

        sealed class ModalSession
        {
            public nint? Code { get; set; }
        }

        public void StopModal() => StopModalWithCode((nint)(long)NSModalResponse.Stop);

        public void StopModalWithCode(nint returnCode)
        {
            if (sessions.Count > 0)
            {
                sessions.Peek().Code = returnCode;
            }
        }

        public void AbortModal() => StopModalWithCode((nint)(long)NSModalResponse.Abort);

        internal void Order(NSWindow window, bool makeKey)
        {
            var wasVisible = ordered.Remove(window);
            ordered.Insert(0, window);
            if (!wasVisible)
            {
                NSViewController.Appear(window.ContentView);
            }
            if (makeKey)
            {
                keyWindow = window;
                mainWindow = window.CanBecomeMainWindow ? window : mainWindow;
            }
        }

        internal void Unorder(NSWindow window)
        {
            if (ordered.Remove(window))
            {
                NSViewController.Disappear(window.ContentView);
            }
            keyWindow = keyWindow == window ? ordered.FirstOrDefault() : keyWindow;
            mainWindow = mainWindow == window ? ordered.FirstOrDefault(w => w.CanBecomeMainWindow) : mainWindow;
        }

        // Sends an action to its target, or else along the responder chains of the key and main windows, then to the app and its delegate.
        public bool SendAction(Selector theAction, NSObject theTarget, NSObject sender)
        {
            var target = TargetForAction(theAction, theTarget);
            if (target == null)
            {
                return false;
            }
            Registrar.Send(target, theAction.Name, sender);
            return true;
        }

        internal NSObject TargetForAction(Selector action, NSObject target)
        {
            if (action == null)
            {
                return null;
            }
            if (target != null)
            {
                return Registrar.Responds(target, action.Name) ? target : null;
            }
            return ResponderChain().FirstOrDefault(r => Registrar.Responds(r, action.Name));
        }

        internal IEnumerable<NSObject> ResponderChain()
        {
            var windows = new[] { KeyWindow, MainWindow }.Where(w => w != null).Distinct();
            var chain = new List<NSObject>();
            foreach (var window in windows)
            {
                for (var r = window.FirstResponder; r != null && !chain.Contains(r); r = r.NextResponder)
                {
                    chain.Add(r);
                }
                chain.Add(window.Delegate);
                chain.Add(window.WindowController);
            }
            chain.Add(this);
            chain.Add(Delegate);
            return chain.Where(r => r != null).Distinct();
        }
    }

    public class NSApplicationDelegate : NSObject
    {
        public virtual void DidFinishLaunching(NSNotification notification)
        {
        }

        public virtual void WillTerminate(NSNotification notification)
        {
        }

        public virtual NSApplicationTerminateReply ApplicationShouldTerminate(NSApplication sender) => NSApplicationTerminateReply.Now;
        public virtual bool ApplicationShouldTerminateAfterLastWindowClosed(NSApplication sender) => false;
        public virtual bool OpenFile(NSApplication sender, string filename) => false;
        public virtual bool ApplicationShouldOpenUntitledFile(NSApplication sender) => true;
        public virtual bool ApplicationOpenUntitledFile(NSApplication sender) => false;
    }

    public class NSRunningApplication : NSObject
    {
        NSRunningApplication(string bundleIdentifier)
        {
            BundleIdentifier = bundleIdentifier;
        }

        public string BundleIdentifier { get; }

        // Only this process is known here.
        public static NSRunningApplication[] GetRunningApplications(string bundleIdentifier) =>
            bundleIdentifier == NSBundle.MainBundle.BundleIdentifier
                ? new[] { new NSRunningApplication(bundleIdentifier) }
                : new NSRunningApplication[0];
    }

    public class NSWorkspace : NSObject
    {
        public static NSWorkspace SharedWorkspace { get; } = new NSWorkspace();

        // Nothing is opened here: the URL is told on standard output.
        public bool OpenUrl(NSUrl url)
        {
            Console.WriteLine($"open url: {url}");
            // Always reports success here, where AppKit returns false when no application opens
            // the URL.
            return true;
        }
    }
}
