/*
 * MvvmCross view controller base with a fixed load order. First, buttons without an action
 * selector get a handler that commits numeric field edits. Next, subclasses build their views and
 * set bindings. Last, the numeric fields are gathered into a TextFieldMonitoring helper. When the
 * view appears, it watches its window's close notification once: it calls OnWindowClose and then
 * unregisters. Helper methods swap placeholder views for the views of controllers created from
 * view models.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppKit;
using CraftNative.Mac.Views.CustomControl;
using CraftNative.Mac.Utils;
using Foundation;

namespace CraftNative.Mac.Views.Base
{
	public abstract class ViewControllerBase : MvvmCross.Mac.Views.MvxViewController
	{
		TextFieldMonitoring monitoring;
		NSObject notificationToken;

		protected abstract void InitializeViews();
		protected abstract void SetBindings();

		public ViewControllerBase(nint handle) : base(handle)
		{
		}

		[Export("initWithCoder:")]
		public ViewControllerBase(NSCoder coder) : base(coder)
		{
		}

		public ViewControllerBase(string viewName) : base(viewName)
		{
		}

		public ViewControllerBase()
		{
		}

		public ViewControllerBase(string viewName, NSBundle bundle) : base(viewName, bundle)
		{
		}
		/// <summary>
		/// Called once when this view's window is about to close, before the observer is removed.
		/// </summary>
		protected virtual void OnWindowClose() { }

		protected virtual void OnViewAppearAtFirstTime() { }

		public override void ViewDidLoad()
		{
			base.ViewDidLoad();
			var buttons = ViewUtil.GetAllSubViews(View).OfType<NSButton>();
			foreach(var b in buttons)
			{
				if(b.Action == null)
				{
					b.Activated += (o,e)=>
					{
						ApplyEditingValues();
					};
				}
			}
			// The helper is only created here, so RemoveFirstResponderFromTextField and
			// ApplyEditingValues need the view loaded first.
			monitoring = new TextFieldMonitoring(this);
			InitializeViews();
			SetBindings();
			// This comes after InitializeViews and SetBindings, so fields those calls add are
			// included.
			monitoring.InitializeTextFields(InitializeTextFields());
		}

		public override void ViewDidAppear()
		{
			base.ViewDidAppear();
			// The ??= stops repeated appearances from adding a second observer. The last argument
			// limits notifications to this view's own window.
			notificationToken ??= NSNotificationCenter.DefaultCenter.AddObserver(NSWindow.WillCloseNotification, (obj) =>
			{
				if (notificationToken != null)
				{
					OnWindowClose();
                    NSNotificationCenter.DefaultCenter.RemoveObserver(notificationToken);
					// Clearing the token lets a later ViewDidAppear register again, for example on
					// a new window.
					notificationToken = null;
				}
			}, View.Window);
		}

		protected NSViewController ReplacePlaceHolderViewWithViewModel(NSView placeHolderView,MvvmCross.Core.ViewModels.MvxViewModel actualViewModel)
		{
			var vc = ViewUtil.CreateViewController(actualViewModel);
            ViewUtil.ReplacePlaceHolderView(placeHolderView, vc.View);
			return vc;
		}

		protected NSViewController ReplacePlaceHolderViewAndConstraintsWithViewModel
		<VMType>(NSView placeHolderView, VMType actualViewModel) where VMType : MvvmCross.Core.ViewModels.MvxViewModel
		{
			// Unlike the method above, this creates the controller by type and sets the view model
			// afterwards. It also swaps the placeholder's constraints along with the view.
			var vc = ViewUtil.CreateViewController<VMType>() as MvvmCross.Mac.Views.MvxViewController;
            vc.ViewModel = actualViewModel;
			ViewUtil.ReplacePlaceHolderViewAndConstraints(placeHolderView,vc.View);
			return vc;
		}

		protected virtual IEnumerable<NumericUpDownView> InitializeTextFields() {
			return ViewUtil.GetAllSubViews(View).OfType<NumericUpDownView>();
		}

		public virtual void RemoveFirstResponderFromTextField()
		{
			monitoring.RemoveFirstResponderFromTextField();
		}

		protected void ApplyEditingValues()
		{
			monitoring.ApplyEditingValues();
		}
	}
}
