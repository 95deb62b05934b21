/*
 * Drives the tool bar over the canvas. InitializeViews sets the panel's background colour and
 * binds the stone size popup to the rhinestone view model that ToolBarViewModel exposes.
 * SetBindings maps each tool, zoom, fit and remove-point button to its ToolBarViewModel command,
 * and ties the popup's visibility to StoneSizeVisible. Other code uses the public
 * ExitTextObserverName constant.
 */
using System;
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using CraftNative.Mac.Views.Base;
using CraftNative.Mac.Views.Converters;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    // The tool bar over the canvas: tools, zoom, removing the chosen points of a path, and the stone size while stones are placed.
    [Register("ToolBarViewController")]
    public class ToolBarViewController : ViewControllerBase
    {
        // Posted when a panel applies the values typed in its fields.
        public const string ExitTextObserverName = "ToolBarExitText";

        public ToolBarViewController() : base("ToolBarView", NSBundle.MainBundle)
        {
        }

        /// <summary>
        /// The nib's root view must be a ToolBarView, or this cast fails.
        /// </summary>
        public new ToolBarView View => (ToolBarView)base.View;

        public new ToolBarViewModel ViewModel
        {
            get => (ToolBarViewModel)base.ViewModel;
            set => base.ViewModel = value;
        }

        [Outlet]
        NSButton buttonPointer { get; set; }

        [Outlet]
        NSButton buttonHand { get; set; }

        [Outlet]
        NSButton buttonZoom { get; set; }

        [Outlet]
        NSButton buttonZoomIn { get; set; }

        [Outlet]
        NSButton buttonZoomOut { get; set; }

        [Outlet]
        NSButton buttonFitToScreen { get; set; }

        [Outlet]
        NSButton buttonFitToSelection { get; set; }

        [Outlet]
        NSButton buttonFitToAll { get; set; }

        [Outlet]
        NSButton buttonRemovePoint { get; set; }

        [Outlet]
        NSPopUpButton popupStoneSize { get; set; }

        protected override void InitializeViews()
        {
            View.BackgroundColor = ColorUtil.PanelBackgroundColor;
            // The popup's list and selection belong to the rhinestone view model, not to
            // ToolBarViewModel, so they are bound here rather than in the typed binding set.
            var stones = ViewModel.RhinestoneViewModelInstance;
            popupStoneSize.BindList(stones.StoneSizeCollection, stones, () => stones.SelectedStoneSize, size => stones.SelectedStoneSize = size);
        }

        protected override void SetBindings()
        {
            var set = this.CreateBindingSet<ToolBarViewController, ToolBarViewModel>();
            set.BindCommand(buttonPointer, nameof(ViewModel.PointerCommand));
            set.BindCommand(buttonHand, nameof(ViewModel.HandCommand));
            set.BindCommand(buttonZoom, nameof(ViewModel.ZoomCommand));
            set.BindCommand(buttonZoomIn, nameof(ViewModel.ZoomInCommand));
            set.BindCommand(buttonZoomOut, nameof(ViewModel.ZoomOutCommand));
            set.BindCommand(buttonFitToScreen, nameof(ViewModel.FitToScreenCommand));
            set.BindCommand(buttonFitToSelection, nameof(ViewModel.FitToSelectionCommand));
            set.BindCommand(buttonFitToAll, nameof(ViewModel.FitToAllContentCommand));
            set.BindCommand(buttonRemovePoint, nameof(ViewModel.RemovePointCommand));
            // Hidden is the inverse of StoneSizeVisible, so the popup shows only while
            // StoneSizeVisible is true.
            set.Bind(popupStoneSize).For(v => v.Hidden).To(vm => vm.StoneSizeVisible).WithConversion(new InvertBoolConverter());
            set.Apply();
        }
    }
}
