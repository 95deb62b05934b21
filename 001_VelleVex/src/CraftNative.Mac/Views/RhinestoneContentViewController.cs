/*
 * Builds the rhinestone panel's popups and arrange button from a RhinestoneViewModel given at
 * construction. The owning RhinestoneViewController calls SetBindings with its own binding set, so
 * these bindings take effect only when that owner applies the set.
 */
using AppKit;
using CraftNative.Core.ViewModels;
using CraftNative.Mac.Utils;
using Foundation;
using MvvmCross.Binding.BindingContext;

namespace CraftNative.Mac.Views
{
    // The rhinestone panel's content, in its scroll view: the stone size, the pattern, and arranging stones in it.
    [Register("RhinestoneContentViewController")]
    public class RhinestoneContentViewController : NSViewController
    {
        /// <summary>
        /// The view model whose collections fill the popups and whose selections they change; it is
        /// fixed for the controller's lifetime.
        /// </summary>
        readonly RhinestoneViewModel viewModel;

        public RhinestoneContentViewController(RhinestoneViewModel viewModel) : base("RhinestoneContentView", NSBundle.MainBundle)
        {
            this.viewModel = viewModel;
        }

        [Outlet]
        NSPopUpButton popupStoneSize { get; set; }

        [Outlet]
        NSPopUpButton popupPattern { get; set; }

        [Outlet]
        NSButton buttonArrange { get; set; }

        public void SetBindings(MvxFluentBindingDescriptionSet<RhinestoneViewController, RhinestoneViewModel> set)
        {
            popupStoneSize.BindList(viewModel.StoneSizeCollection, viewModel, () => viewModel.SelectedStoneSize, size => viewModel.SelectedStoneSize = size);
            popupPattern.BindList(viewModel.PatternCollection, viewModel, () => viewModel.SelectedPattern, pattern => viewModel.SelectedPattern = pattern);
            // Popup item i must be the entry for pattern i, so this loop has to run after BindList
            // has filled the popup.
            for (var i = 0; i < viewModel.PatternCollection.Count; i++)
            {
                popupPattern.ItemAtIndex(i).Image = NSImage.ImageNamed(viewModel.PatternCollection[i].ImagePath);
            }
            // The stone size popup's enabled state follows StoneSizeEnable.
            set.Bind(popupStoneSize).For(v => v.Enabled).To(vm => vm.StoneSizeEnable);
            set.BindCommand(buttonArrange, nameof(viewModel.ArrangeCommand));
        }
    }
}
