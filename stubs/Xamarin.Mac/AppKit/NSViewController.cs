// Stand-in for AppKit's NSViewController (macOS host): the view loaded from its nib on first use, and the appear/disappear life cycle as its view enters and leaves a visible window.
using System;
using System.Linq;
using Foundation;
using Xamarin.Mac.Host;

namespace AppKit
{
    public class NSViewController : NSResponder
    {
        NSView view;
        bool appeared;
        bool loading;

        public NSViewController()
        {
        }

        public NSViewController(IntPtr handle) : base(handle)
        {
        }

        public NSViewController(NSCoder coder) : base(coder)
        {
        }

        public NSViewController(string nibNameOrNull, NSBundle nibBundleOrNull)
        {
            NibName = nibNameOrNull;
        }

        public string NibName { get; }
        public bool IsViewLoaded => view != null;
        public virtual string Title { get; set; }

        public virtual NSView View
        {
            get
            {
                if (view == null && !loading)
                {
                    loading = true;
                    try
                    {
                        LoadView();
                    }
                    finally
                    {
                        loading = false;
                    }
                    view ??= new NSView();
                    view.ViewController = this;
                    ViewDidLoad();
                }
                return view;
            }
            set
            {
                if (view != null && view.ViewController == this)
                {
                    view.ViewController = null;
                }
                view = value;
                if (view != null)
                {
                    view.ViewController = this;
                }
            }
        }

        public override NSResponder NextResponder => view?.Superview ?? (NSResponder)view?.RootWindow;

        // Loads the nib named NibName, or else the one named like the class, with this controller as its File's Owner.
        public virtual void LoadView()
        {
            var name = NibName ?? ObjCRuntime.Registrar.RegisteredName(GetType());
            if (NibName != null || NibLoader.Exists(name))
            {
                NibLoader.Load(name, this);
            }
        }

        public virtual void ViewDidLoad()
        {
        }

        public virtual void ViewWillAppear()
        {
        }

        public virtual void ViewDidAppear()
        {
        }

        public virtual void ViewWillDisappear()
        {
        }

        public virtual void ViewDidDisappear()
        {
        }

        public virtual void ViewWillLayout()
        {
        }

        public virtual void ViewDidLayout()
        {
        }

        // A view tree moved between windows: its controllers appear when it enters a visible window and disappear when it leaves one.
        internal static void WindowChanged(NSView root, NSWindow from, NSWindow to)
        {
            var wasShown = from != null && from.IsVisible;
            var shown = to != null && to.IsVisible;
            if (wasShown && !shown)
            {
                Disappear(root);
            }
            else if (!wasShown && shown)
            {
                Appear(root);
            }
        }

        internal static void Appear(NSView root)
        {
            var controllers = root.Tree().Select(v => v.ViewController).Where(c => c != null && !c.appeared).ToList();
            foreach (var controller in controllers)
            {
                controller.appeared = true;
                controller.ViewWillAppear();
            }
            Layout(controllers);
            controllers.ForEach(c => c.ViewDidAppear());
        }

        /// <summary>
        /// ViewWillLayout and ViewDidLayout run only here, once as the controllers appear, unlike
        /// AppKit, which calls them on each layout pass of the view.
        /// </summary>
        internal static void Layout(System.Collections.Generic.List<NSViewController> controllers)
        {
            controllers.ForEach(c => c.ViewWillLayout());
            controllers.ForEach(c => c.ViewDidLayout());
        }

        internal static void Disappear(NSView root)
        {
            var controllers = root.Tree().Select(v => v.ViewController).Where(c => c != null && c.appeared).ToList();
            foreach (var controller in controllers)
            {
                controller.ViewWillDisappear();
                controller.appeared = false;
            }
            controllers.ForEach(c => c.ViewDidDisappear());
        }
    }
}
