// Replacement for MvvmCross 5's MvxViewController (not served): a view controller whose view model is its bindings' data context.
using System;
using AppKit;
using Foundation;
using MvvmCross.Binding.BindingContext;
using MvvmCross.Core.ViewModels;

namespace MvvmCross.Mac.Views
{
    public class MvxViewController : NSViewController, IMvxMacView, IMvxBindingContextOwner
    {
        public MvxViewController()
        {
        }

        public MvxViewController(IntPtr handle) : base(handle)
        {
        }

        public MvxViewController(NSCoder coder) : base(coder)
        {
        }

        public MvxViewController(string nibName) : base(nibName, null)
        {
        }

        public MvxViewController(string nibName, NSBundle bundle) : base(nibName, bundle)
        {
        }

        public MvxBindingContext BindingContext { get; set; } = new MvxBindingContext();

        public MvxViewModel ViewModel
        {
            get { return BindingContext.DataContext as MvxViewModel; }
            set { BindingContext.DataContext = value; }
        }
    }
}
