/*
 * Hosts a panel whose content is a view controller created from the view model's
 * CurrentControlModeViewModel and swapped in for the placeholder outlet conView. Once the views
 * load, the controller paints the panel background, embeds that controller and pins it to all four
 * edges of its new superview. The panel title is taken from the embedded controller. When the
 * window closes and it is a FloatDialog, the view model's ClosingWindowCommand runs.
 */
using System;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Mac.Views.Windows;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    [Register("ControlFloatView")]
    public class ControlFloatView : ViewBase
    {
        #region Constructors

        // Called when created from unmanaged code
        public ControlFloatView(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ControlFloatView(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion
    }

    [Register("ControlFloatViewController")]
    public class ControlFloatViewController : ViewControllerBase
    {
        /// <summary>
        /// The cast throws InvalidCastException if the view loaded from the XIB is not a
        /// ControlFloatView.
        /// </summary>
        public new ControlFloatView View => (ControlFloatView)base.View;

        /// <summary>
        /// The embedded content controller. It stays null until InitializeViews runs, or if the
        /// placeholder replacement returns null; Title reads it through a null-conditional.
        /// </summary>
        private NSViewController vcContent;

        public new ControlFloatViewModel ViewModel
        {
            get => (ControlFloatViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        /// <summary>
        /// Returns null until vcContent exists, so the window title is empty before the views are
        /// initialized.
        /// </summary>
        public override string Title => vcContent?.Title;

        #region Constructors

        // Called when created from unmanaged code
        public ControlFloatViewController(IntPtr handle) : base(handle)
        {
            Initialize();
        }

        // Called when created directly from a XIB file
        [Export("initWithCoder:")]
        public ControlFloatViewController(NSCoder coder) : base(coder)
        {
            Initialize();
        }

        // Call to load from the XIB/NIB file
        public ControlFloatViewController() : base("ControlFloatView", NSBundle.MainBundle)
        {
            Initialize();
        }

        // Shared initialization code
        void Initialize()
        {
        }
        #endregion

        protected override void InitializeViews()
        {
            View.WantsLayer = true;
            // WantsLayer is set first because an AppKit view has no Layer until it is
            // layer-backed; setting BackgroundColor without it would hit a null Layer.
            View.Layer.BackgroundColor = ColorUtil.PanelBackgroundColor.CGColor;

            // Relies on ViewModel already being assigned: a null ViewModel throws here.
            vcContent = this.ReplacePlaceHolderViewWithViewModel(conView, this.ViewModel.CurrentControlModeViewModel);

            if (vcContent != null)
            {
                // Setuping autolayout constraints
                NSView superView = vcContent.View.Superview;
                // Without this, AppKit would generate constraints from the autoresizing mask, and
                // they would conflict with the four edge constraints below.
                vcContent.View.TranslatesAutoresizingMaskIntoConstraints = false; // using auto constraint .

                // Multiplier 1 and constant 0 make each edge coincide with the superview's edge,
                // so the content fills the superview exactly.
                ViewUtil.addConstraint(vcContent.View, superView, NSLayoutAttribute.Top, NSLayoutAttribute.Top, NSLayoutRelation.Equal, 1, 0);
                ViewUtil.addConstraint(vcContent.View, superView, NSLayoutAttribute.Bottom, NSLayoutAttribute.Bottom, NSLayoutRelation.Equal, 1, 0);
                ViewUtil.addConstraint(vcContent.View, superView, NSLayoutAttribute.Right, NSLayoutAttribute.Right, NSLayoutRelation.Equal, 1, 0);
                ViewUtil.addConstraint(vcContent.View, superView, NSLayoutAttribute.Left, NSLayoutAttribute.Left, NSLayoutRelation.Equal, 1, 0);
            }
        }

        protected override void SetBindings()
        {
            // The set contains no bindings; Apply is still called with it empty.
            var bindingSet = this.CreateBindingSet<ControlFloatViewController, ControlFloatViewModel>();

            bindingSet.Apply();
        }

        protected override void OnWindowClose()
        {
            base.OnWindowClose();

            // Closing any other kind of window runs only the base handling and skips the command.
            if (View.Window is FloatDialog)
            {
                ViewModel.ClosingWindowCommand.Execute();
            }
        }

        #region Outlets

        [Outlet]
        AppKit.NSView conView { get; set; }

        void ReleaseDesignerOutlets()
        {
            if (conView != null)
            {
                conView.Dispose();
                conView = null;
            }
        }

        #endregion
    }
}
