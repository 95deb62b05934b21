/*
 * Controller for the rhinestone screen. It loads the RhinestoneView nib and places the view of a
 * RhinestoneContentViewController inside a scroll view. The child adds its bindings to this
 * controller's binding set before the set is applied. The typed View and ViewModel properties cast
 * the base values, and the title comes from localized resources.
 */
using System;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Resources.Strings;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    using Resources = CraftNative.Resources.Strings.Resources;
    [Register ("RhinestoneViewController")]
    public partial class RhinestoneViewController : ViewControllerBase
    {
        /// <summary>
        /// Child controller created in InitializeViews; SetBindings uses it, so it must exist
        /// before bindings are set.
        /// </summary>
        RhinestoneContentViewController vc;

        public RhinestoneViewController (IntPtr handle) : base (handle)
        {
            Initialize();
        }

        [Export ("initWithCoder:")]
        public RhinestoneViewController (NSCoder coder) : base (coder)
        {
            Initialize();
        }

        public RhinestoneViewController() : base ("RhinestoneView", NSBundle.MainBundle)
        {
            Initialize();
        }

        void Initialize ()
        {
            // nop
        }

        protected override void InitializeViews ()
        {
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;

            // A flipped clip view lays the document view out from the top edge rather than the
            // bottom.
            scrollView.ContentView = FlippedClipView.GetFlippedClipView (clipView);

            vc = new RhinestoneContentViewController (ViewModel);
            vc.View.Display ();
            scrollView.DocumentView = vc.View;
        }

        protected override void SetBindings ()
        {
            var bindingSet = this.CreateBindingSet<RhinestoneViewController, RhinestoneViewModel>();
            // The child adds its bindings to this set, and Apply runs once after all of them are
            // added.
            vc.SetBindings (bindingSet);
            bindingSet.Apply ();
        }

        public new RhinestoneView View {
            get { return (RhinestoneView)base.View; }
        }

        public new RhinestoneViewModel ViewModel {
            get { return (RhinestoneViewModel)base.ViewModel; }
            set { base.ViewModel = value; }
        }

        public override string Title {
            get { return this.TitleRhinestone; }
        }

        [Export ("TitleRhinestone")]
        public string TitleRhinestone {
            get { return Resources.TITLE_RHINESTONE; }
        }
    }
}
