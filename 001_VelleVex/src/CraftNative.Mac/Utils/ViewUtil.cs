/*
 * Helpers for building MvvmCross views from view model types, centering a modal window on the main
 * window, swapping Interface Builder placeholder views for real ones, and walking the view tree.
 * The view-creation overloads build a default request for the view model type and resolve
 * IMvxMacViewCreator from the MvvmCross container. Where a view model instance is given, it is
 * assigned to the created controller. The placeholder helpers copy frame and autoresizing mask
 * before the swap, so the new view takes the placeholder's place.
 */
using AppKit;
using System;
using System.Collections.Generic;
using MvvmCross.Mac.Views;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using Foundation;
using MvvmCross.Platform;
using CoreGraphics;

namespace CraftNative.Mac.Utils
{
	public static class ViewUtil
	{
		#region view creation
		public static MvxViewController CreateViewController<VMType>(VMType actualViewModel)
			where VMType: MvxViewModel
		{
			var retView = CreateViewController<VMType>() as MvxViewController;
			retView.ViewModel = actualViewModel;
			return retView;
		}

		public static VCType CreateViewController<VMType, VCType>()
			where VMType : MvxViewModel
			where VCType : MvxViewController
		{
			return CreateViewController<VMType>() as VCType;
		}

		/// <summary>
		/// The base overload that the generic variants build on; it returns the view with whatever
		/// view model the creator gave it.
		/// </summary>
		public static IMvxMacView CreateViewController<VMType>()
			where VMType : MvxViewModel
		{
			var request = MvxViewModelRequest.GetDefaultRequest(typeof(VMType));
			return Mvx.Resolve<IMvxMacViewCreator>().CreateView(request);
		}

		/// <summary>
		/// Uses the instance's runtime type rather than a generic argument, so a view model held as
		/// the base type still finds its own view.
		/// </summary>
		public static MvxViewController CreateViewController(MvxViewModel actualViewModel)
		{
			var request = MvxViewModelRequest.GetDefaultRequest(actualViewModel.GetType());
			var retView = Mvx.Resolve<IMvxMacViewCreator>().CreateView(request) as MvxViewController;
			retView.ViewModel = actualViewModel;
			return retView;
		}
		#endregion

		#region window operation
		/// <summary>
		/// Get place based on a center of the main window
		/// </summary>
		/// <returns>The origin that centers the modal window on the main window</returns>
		/// <param name="modalWindowSize">Modal window size.</param>
		public static CGPoint GetModalOrigin(CGSize modalWindowSize)
		{
			var mainWindow = NSApplication.SharedApplication.MainWindow;
			// Example: a 400x300 modal over a main window whose frame midpoint is (800, 500) gets
			// the origin (600, 350), in screen coordinates.
			return new CGPoint(mainWindow.Frame.GetMidX () - modalWindowSize.Width / 2, 
				mainWindow.Frame.GetMidY () - modalWindowSize.Height / 2);
		}
		#endregion

		#region InterfaceBuilder management
		public static void ReplacePlaceHolderView
			(NSView parentView, NSView placeHolderView, NSView actualView)
		{
			actualView.Frame = placeHolderView.Frame;
			actualView.AutoresizingMask = placeHolderView.AutoresizingMask;

			parentView.ReplaceSubviewWith(placeHolderView, actualView);
		}

		public static void ReplacePlaceHolderView(NSView placeHolderView, NSView actualView)
		{
			actualView.Frame = placeHolderView.Frame;
			actualView.AutoresizingMask = placeHolderView.AutoresizingMask;

			// The placeholder must already sit in a superview; this overload finds the parent
			// itself.
			placeHolderView.Superview.ReplaceSubviewWith(placeHolderView, actualView);
		}

		public static void ReplacePlaceHolderViewAndConstraints(NSView placeHolderView, NSView actualView)
		{
			actualView.Frame = placeHolderView.Frame;
			actualView.AutoresizingMask = placeHolderView.AutoresizingMask;

			copyConstraints(placeHolderView, actualView);

			placeHolderView.Superview.ReplaceSubviewWith(placeHolderView, actualView);
		}

		/// <summary>
		/// Copies only the width and height constraints held by the source view itself, each as a
		/// constant-size constraint on dest. Constraints that tie the view to siblings or its
		/// superview are left behind.
		/// </summary>
		static void copyConstraints(NSView source, NSView dest)
		{
			foreach(var constraint in source.Constraints)
			{
				if(constraint.FirstAttribute == NSLayoutAttribute.Width || constraint.FirstAttribute == NSLayoutAttribute.Height) 
				{
					dest.AddConstraint(
						NSLayoutConstraint.Create(dest, constraint.FirstAttribute, constraint.Relation, constraint.Multiplier, constraint.Constant));
				}
			}
		}

		public static void addConstraint(NSView view, NSView toView, 
			NSLayoutAttribute attribute, NSLayoutAttribute toAttribute, 
			NSLayoutRelation relation, nfloat multiplier, nfloat constant)
		{
			// The constraint is added to toView, so in AppKit view must be toView or one of its
			// descendants.
			var c = NSLayoutConstraint.Create(view, attribute, relation, toView, toAttribute, multiplier, constant);
			toView.AddConstraint(c);
		}

		/// <summary>
		/// 親は除外して子だけ返す
		/// </summary>
		public static IEnumerable<NSView> GetAllSubViews(NSView root)
		{
			// Walks the tree depth first and lazily: each subview is yielded before its own
			// descendants.
			foreach(var item in root.Subviews)
			{
				yield return item;
				foreach(var child in GetAllSubViews(item))
					yield return child;
			}
		}
		#endregion
	}
}
